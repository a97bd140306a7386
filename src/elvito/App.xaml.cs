/*
 * Holds a string-only record of read data, the application's startup handler and a small status
 * bar message type. On startup the main window is shown. If the first command line argument ends
 * in .stslc, its path and bare file name are stored on the window and a LoadfromXMl loads the
 * file. The selected cell count is then reset, and the status bar reports the outcome through a
 * MyStatusBar carrying text and a background brush.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace elvito
{
    /// <summary>
    /// Every value is kept as a string, with no parsing or typed fields.
    /// </summary>
    public class ReadedData
    {
        public string _id ;
        public string channel;
        public string cal_date ;
        public string set_date;
        public string date;
        public string comment ;
        public string mode ;
        public string device ;
        public string ymax;
        public string ymax2 ;
        public string freq ;
        public string data_number ;
        public string data_number2 ;
        public string max1_CH1;
        public string max2_CH1 ;
        public string unit ;
        public string max1_CH2 ;
        public string max2_CH2 ;
        public string unit2;
        public string dispScale;
        public string ch2selected ;
        public string upper ;
        public string lower ;
        public string trigger ;
        public string trigger2 ;
        public string lastX ;
        public string natR1 ;
        public string natR2;
        public string dispConv ;
        public string dispConv2 ;
        public string data ;
        public string data2 ;

        public ReadedData()
        {
            _id = "";
            channel = "";
            cal_date = "";
            date = "";
            comment = "";
            mode = "";
            device = "";
            ymax = "";
            ymax2 = "";
            freq = "";
            data_number = "";
            data_number2 = "";
            max1_CH1 = "";
            max2_CH1 = "";
            unit = "";
            max1_CH2 = "";
            max2_CH2 = "";
            unit2 = "";
            dispScale = "";
            ch2selected = "";
            upper = "";
            lower = "";
            trigger = "";
            trigger2 = "";
            lastX = "";
            natR1 = "";
            natR2 = "";
            dispConv = "";
            dispConv2 = "";
            data = "";
            data2 = "";
        }
    }
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(Object sender, StartupEventArgs e)
        {
            // Show the main window.
            MainWindow MainWindow = new MainWindow();
            // The window is shown before any argument is handled, so a load result can be reported
            // in its status bar.
            MainWindow.Show();

            // Handle the command line arguments.

            // If there are any arguments...
            if (e.Args.Length > 0)
            {
                // First argument could be a .stslc filename - so try loading it
                string TmpArg = e.Args[0];
                // Only an all-lower or all-upper extension matches; for example "run.Stslc" is
                // ignored.
                if (TmpArg.EndsWith(".stslc") || (TmpArg.EndsWith(".STSLC")))
                {
                    MainWindow._path = TmpArg;
                    // Keeps the text after the last backslash: "C:\data\run.stslc" gives
                    // "run.stslc". With no backslash, LastIndexOf returns -1, so the whole path is
                    // kept.
                    MainWindow.VALVIVELFileNameOnly = MainWindow._path.Substring(MainWindow._path.LastIndexOf('\\') + 1);
                    LoadfromXMl load = new LoadfromXMl();
                    bool ok = load.Load(MainWindow._path);
                    // Reset whether or not the load succeeded.
                    MainWindow.NumOfSelectedCells = 0;
                    if (ok)
                    {
                        // Success is shown on light green, and failure on light yellow in the else
                        // branch.
                        MainWindow.UpdateStatusBar(new MyStatusBar(MainWindow.VALVIVELFileNameOnly + " opened successfully", Brushes.LightGreen));
                    }
                    else
                    {
                        MainWindow.UpdateStatusBar(new MyStatusBar(MainWindow.VALVIVELFileNameOnly + " open error", Brushes.LightYellow));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Pairs a message with the brush that UpdateStatusBar uses for its background.
    /// </summary>
    public class MyStatusBar
    {
        public string Text;
        public Brush BackGround;
        
        /// <summary>
        /// Without arguments, the text is "default" on a white background.
        /// </summary>
        public MyStatusBar()
        {
            Text = "default";
            BackGround = Brushes.White;
        }
        public MyStatusBar(string InitText, Brush InitColour)
        {
            Text = InitText;
            BackGround = InitColour;
        }
    }

}
