/*
 * Defines setting key names as strings whose values match their field names. Declaring them as
 * static readonly rather than const means callers read the values at run time instead of copying
 * them in at compile time.
 */
namespace Printery.Configuration
{
    public static class EnvironmentKeys
    {
        public static readonly string MD5KEY = "MD5KEY";

        public static readonly string PASSWORD_MD5KEY = "PASSWORD_MD5KEY";

        public static readonly string DEFAULT_MATERIAL_RATIO = "DEFAULT_MATERIAL_RATIO";

        public static readonly string DEFAULT_FEE_RATIO = "DEFAULT_FEE_RATIO";

        public static readonly string COMPANY_NAME = "COMPANY_NAME";

        public static readonly string COMPANY_FULLNAME = "COMPANY_FULLNAME";

        public static readonly string SYSTEM_NAME = "SYSTEM_NAME";

        public static readonly string ENABLE_NOSTOCK_ORDER = "ENABLE_NOSTOCK_ORDER";

        public static readonly string FIXED_MATERIAL_PRICE = "FIXED_MATERIAL_PRICE";
    }
}
