/*
 * Uninstalls a Windows Installer product found through its upgrade code, either alone or after a
 * fixed list of other product codes, by running msiexec and waiting for it. Main picks the path
 * from the first command-line argument and turns the results into message boxes and exit codes.
 * Each uninstall routine first checks isGwaInstalled, which goes through GetProductCode and
 * MsiEnumRelatedProducts. DoUnistallGWA judges success only by checking again after msiexec
 * returns.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace GWAUninstall
{
    static class Program
    {
        /// <summary>
        /// Upgrade code whose first related product, as MsiEnumRelatedProducts reports it, is the
        /// product this program detects and removes.
        /// </summary>
        public static string UpgradeCode = "{4C667CE8-1034-44CE-974E-CD860E8C2298}";
        /// <summary>
        /// Products that DoUnistallAll removes one after another before the upgrade-code product;
        /// their own results are not checked.
        /// </summary>
        public static string[] uninstallProductCodes = new string[] {
            "{40247AAC-AB0D-449C-882F-90401C3351E8}",
            "{F6C8DAED-8CC7-43FD-9DA4-1F629B873A17}",
            "{082BDF7B-4810-4599-BF0D-E3AC44EC8524}"
        };

        //MsiGetProductCode - returns the installed product code if the product is installed.
        //http://msdn.microsoft.com/en-us/library/aa370108.aspx
        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern Int32 MsiGetProductCode(String component, StringBuilder buffer);

        //MsiEnumRelatedProducts - enumerates products based on UpgradeCode. 
        //http://msdn.microsoft.com/en-us/library/aa370136.aspx
        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern Int32 MsiEnumRelatedProducts(String upgradeCode, Int32 dwReserved, Int32 iProductIndex, StringBuilder buffer);
        
        public static bool isGwaInstalled()
        {
            // The product counts as installed only if the enumeration wrote a product code into
            // the buffer; an untouched buffer has length 0 and gives false.
            return GetProductCode().Length > 0;
        }
        public static string GetProductCode()
        {            
            StringBuilder buffer = new StringBuilder(1000);  //this has to be 38+1 or larger            
            MsiEnumRelatedProducts(UpgradeCode, 0, 0, buffer); //UpgradeCode and 0 are always the first productindex
            return buffer.ToString();
        }
        public static void RunAndWait(string name, string args)
        {
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = name;
                process.StartInfo.Arguments = args;
                process.Start();
                // Blocks until the child exits, but its exit code is not read, so callers learn
                // the outcome only by checking the install state again.
                process.WaitForExit();
                process.Dispose();
            }
            catch (Exception ex)
            {
                // Failures to start or wait are shown and swallowed, so the caller carries on as
                // if the run had finished.
                MessageBox.Show(ex.ToString(), "Problem - RunAndWait()");                
            }
        }
        public static int DoUnistallAll()
        {
            // Nothing is removed, not even the listed products, unless the upgrade-code product is
            // present; in that case 1 is returned.
            if (!isGwaInstalled()) return 1;
            string msiexecpath = "msiexec.exe";
            foreach(string productId in uninstallProductCodes)
            {
                RunAndWait(msiexecpath, "/uninstall " + productId + " /qb");
            }
            return DoUnistallGWA();
        }
        public static int DoUnistallGWA()
        {
            if (!isGwaInstalled()) return 1;
            // The code is looked up after the check, so msiexec gets the product code as it is
            // found now.
            string productId = GetProductCode();
            string msiexecpath = "msiexec.exe";
            // Returns 1 when the product is still installed afterwards, whether msiexec failed to
            // start or failed to remove it.
            RunAndWait(msiexecpath, "/uninstall " + productId + " /qb");
            return isGwaInstalled() ? 1 : 0;
        }        
        [STAThread]
        static int Main(string[] args)
        {
            string cmd="";
            if (args.Length>0) cmd=args[0];
            // Only the first argument counts, and it is lower-cased, so "DoUninstall" and
            // "douninstall" reach the same case.
            switch (cmd.ToLower())
            {
                case "douninstall":
                    // A result of 0 shows the success box and exits with 0; any other result shows
                    // the error box and exits with 255.
                    if (DoUnistallGWA() == 0)
                    {
                        MessageBox.Show("Aplikacja została odinstalowana","Dezinstalacja",MessageBoxButtons.OK,MessageBoxIcon.Information);
                        return 0;
                    }
                    else
                    {
                        MessageBox.Show("Wystąpił problem podczas dezinstalacji GWA Edytor.\nSpróbuj odnstalować aplikacją z poziomu panelu sterowania\nza pomocą funkcji Dodaj/Usuń programy.",
                                                                "Dezinstalacja", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return 255;
                    }                    
                case "douninstallall":
                    if (DoUnistallAll() == 0)
                    {
                        MessageBox.Show("Aplikacja została odinstalowana", "Dezinstalacja", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return 0;
                    }
                    else
                    {
                        MessageBox.Show("Wystąpił problem podczas dezinstalacji GWA Edytor.\nSpróbuj odnstalować aplikacją z poziomu panelu sterowania\nza pomocą funkcji Dodaj/Usuń programy.",
                                                                "Dezinstalacja", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return 255;
                    }  
                case "installer":
                    if (isGwaInstalled())
                    {
                        if(MessageBox.Show("Na tym komputerze jest już zainstalowana inna wersja tego produktu.\n" +
                                        "Aby zapewnić poprawne działanie nowej wersji, zalecana jest dezinstalacja starej.\n" +
                                        "Czy chesz odinstalować ten produkt? (ZALECANE)",
                                        "Wykryto starą wersję",
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Information,
                                        MessageBoxDefaultButton.Button1)==DialogResult.Yes)
                        {
                            // Unlike the other cases, this result becomes the exit code with no
                            // message box: 0 when removed and 1 when still installed.
                            return DoUnistallGWA();
                        }
                        else return 255;
                    }
                    // Reached when nothing is installed, so the program ends with exit code 0.
                    break;                    
                case "":
                    if (MessageBox.Show("Czy chcesz odinstalować aplikację\nGenerator Wniosków Aplikacyjnych - Edytor?",
                                        "Dezinstalacja", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information,
                                        MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        // Appending .exe to the temporary name gives a new path, so File.Copy does
                        // not collide with the file GetTempFileName created.
                        string path = System.Reflection.Assembly.GetEntryAssembly().Location, filepath = System.IO.Path.GetTempFileName() + ".exe";
                        File.Copy(path, filepath);
                        // The copy runs douninstallall on its own. This process returns 0 at once
                        // without waiting, so its exit code says nothing about the uninstall.
                        System.Diagnostics.Process.Start(filepath, "douninstallall");
                        return 0;
                    }
                    // No or Cancel does nothing and exits with 0.
                    break;
                default:
                    // Any other argument is rejected with exit code 255.
                    MessageBox.Show("Nieznane wywołanie: " + cmd, "Problem",MessageBoxButtons.OK,MessageBoxIcon.Error);
                    return 255;                    
            }
            return 0;
        }
    }
}
