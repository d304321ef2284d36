/*
 * Resolves the user's local app data and documents folders, and prints three values before joining
 * them into one bracketed string.
 */
using System;

namespace WindowsDirectoryUtils
{
    public class WinDirUtils
    {
        public WinDirUtils()
        {
        }

        /// <summary>
        /// An undefined variable is left unexpanded, so the literal placeholder can come back.
        /// </summary>
        public string GetLocalAppDataPath()
        {
            //use "%LocalAppData%"...
            return Environment.ExpandEnvironmentVariables("%LocalAppData%");
        }


        public string GetMyDocumentsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        public string Test(string strName, int iNumber, double dblValue)
        {
            Console.WriteLine(strName);
            Console.WriteLine(iNumber);
            Console.WriteLine(dblValue);

            // For ("a", 3, 1.5) this gives "[ a, 3, 1.5]".
            string strCombined = "["   + " " +
                strName.ToString() + "," + " " +
                iNumber.ToString() + "," + " " + 
                dblValue.ToString() +
                "]";

            return strCombined;
        }




       }
}
