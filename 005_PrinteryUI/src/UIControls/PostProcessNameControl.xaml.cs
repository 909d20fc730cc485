/*
 * A label that shows the name of a post-process type for the integer id in PostProcess. The
 * property callback looks the name up through PostProcessTypeBll when the id is positive and
 * clears Content otherwise.
 */
using System.Windows.Controls;
using Printery.Model;
using System.Windows;
using Bll;
using Printery.Bll;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// 后加工名称允许智能换行
    /// </summary>
    public partial class PostProcessNameControl : Label
    {
        /// <summary>
        /// 后加工
        /// </summary>
        public int PostProcess
        {
            get { return (int)GetValue(PostProcessProperty); }
            set { SetValue(PostProcessProperty, value); }
        }
        public static DependencyProperty PostProcessProperty = null;

        public PostProcessNameControl()
        {
            InitializeComponent();
        }

        static PostProcessNameControl()
        {
            // The default is 0, and WPF calls this callback only on a change, so nothing is looked
            // up until a different id is set.
            PostProcessProperty = DependencyProperty.Register("PostProcess", typeof(int), typeof(PostProcessNameControl),
                new FrameworkPropertyMetadata(0, (d, e) =>
                {
                    PostProcessNameControl control = (PostProcessNameControl)d;
                    control.PostProcessChanged();
                }));
        }

        private void PostProcessChanged()
        {
            // Ids of zero or below skip the lookup and clear the label.
            if(PostProcess > 0)
            {
                PostProcessTypeBll bll = BllFactory.GetBll<PostProcessTypeBll>();
                Content = bll.GetTypeName(PostProcess);
            }
            else this.Content="";
        }
    }
}
