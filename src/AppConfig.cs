using System.Configuration;

namespace App.SystemFramework
{
    /// <summary>
    /// The program's settings, each read from the appSettings of the running program's .config
    /// file under the key of the same name.
    /// </summary>
    public class AppConfig
    {
        public static string pSQLSvrName = ConfigurationManager.AppSettings["pSQLSvrName"];
        public static string pSQLDBName = ConfigurationManager.AppSettings["pSQLDBName"];
        public static string pSQLUserName = ConfigurationManager.AppSettings["pSQLUserName"];
        public static string pSQLUserPassword = ConfigurationManager.AppSettings["pSQLUserPassword"];
        public static string pAccessDBName1 = ConfigurationManager.AppSettings["pAccessDBName1"];
        public static string pAccessDBPassword = ConfigurationManager.AppSettings["pAccessDBPassword"];
    }
}
