/*
 * Reads manuscript records through a data-access object from DalFactory, and any data-layer
 * exception is rethrown through HandleException with a message. GetManuscriptName builds on
 * GetManuscript and turns a missing record into an empty name.
 */
using System;
using System.Collections.Generic;

namespace Bll
{
    public class ManuscriptBll : Printery.Bll.BaseBll
    {
        /// <summary>
        /// 获取稿件
        /// </summary>
        /// <param name="manuscriptID"></param>
        /// <returns></returns>
        public Printery.Model.Manuscript GetManuscript(int manuscriptID)
        {
            try
            {
                return this.manuscriptDal.GetManuscript(manuscriptID);
            }
            catch (Exception e) { throw this.HandleException(e, "获取稿件类型失败"); }
        }

        /// <summary>
        /// 获取稿件名称
        /// </summary>
        /// <returns></returns>
        public string GetManuscriptName(int manuscriptID)
        {
            Printery.Model.Manuscript manuscript = this.GetManuscript(manuscriptID);
            // A null record gives an empty string, so a caller cannot tell an unknown ID from a
            // manuscript whose name is empty.
            return manuscript != null ? manuscript.Name : "";
        }

        /// <summary>
        /// 获取所有稿件
        /// </summary>
        /// <returns></returns>
        public List<Printery.Model.Manuscript> GetAllManuscript()
        {
            try
            {
                return this.manuscriptDal.GetAllManuscript();
            }
            catch (Exception e) { throw this.HandleException(e, "获取稿件类型失败"); }
        }

        /// <summary>
        /// Field initializers run when the instance is created, so this is set before any method
        /// runs even though it is declared after them.
        /// </summary>
        Dal.ManuscriptDal manuscriptDal = Printery.IDal.DalFactory.GetDal<Dal.ManuscriptDal>();
    }
}
