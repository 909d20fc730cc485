namespace Printery.UI.Code.Statistics
{
    /// <summary>
    /// Function IDs of the windows whose use CustomerStatistics records.
    /// </summary>
    public static class FunctionIDList
    {
        public const int COMRADE_MANAGE = 1;
        public const int MATERIAL_MANAGE = 2;
        public const int OPENSIZE = 3;
        public const int FEE_CONFIG = 4;
        public const int SYSTEM_CONFIG = 5;
        public const int TEMPLATE_MANAGE = 6;
    }
}
