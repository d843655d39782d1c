/*
 * Lists heart-rate recording files from the configured save folder in a grid, one row per file,
 * and lets the user replay or delete the selected one. The constructor builds one DataTable with
 * date, label, rate and path columns, stores it in myDS and binds it to the grid, then switches to
 * Chinese text and background when needed. Both button handlers map the selection back to a row of
 * myDS.Tables[0] and use its path column.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Data;
using System.Threading;
using NLog.LayoutRenderers;



namespace laptop
{
    /// <summary>
    /// Interaction logic for HeratyHistory.xaml
    /// </summary>
    public partial class HeratyHistory : Window
    {
        private string FileName = String.Empty;
        /// <summary>
        /// Holds the one table that the buttons read as Tables[0]; it is added only when the save
        /// folder exists.
        /// </summary>
        DataSet myDS = new DataSet();

        public HeratyHistory()
        {
            InitializeComponent();

            string floder = App.MyConfiger.SaveFolder;

            if (Directory.Exists(floder))
            {
                //得到文件名集合
                string[] files = Directory.GetFiles(floder);

                DataTable  table = new DataTable ();
            
                table.Columns.Add(new DataColumn("Date", typeof(DateTime)));

                table.Columns.Add(new DataColumn("Time", typeof(String)));

                table.Columns.Add(new DataColumn("HeartyRate", typeof(String)));

                table.Columns.Add(new DataColumn("FileName", typeof(String)));

               

                foreach (string file in files)
                { 
                    DataRow row;
                    row = table.NewRow();
                    //从文件名中获取时间
                    string dateStr = file.Substring(file.Length - 18, 14);

                    StreamReader reader = new StreamReader(file);

                    // Only the first line of each file is read, and it becomes the HeartyRate
                    // value shown.
                    string lastLine = reader.ReadLine() ;

                    Console.WriteLine(lastLine);

                    reader.Close();


                    // ParseExact throws FormatException if those characters are not a stamp in
                    // that pattern, which stops the constructor before the table is bound.
                    row[0] =((DateTime.ParseExact(dateStr, "yyyyMMddHHmmss",
                                       new System.Globalization.CultureInfo("zh-CN", true),
                                       System.Globalization.DateTimeStyles.AllowInnerWhite)).ToString("yyyy-MM-dd HH:mm:ss"));

                     row[1] = ("HeartRate:");

                     row[2] = lastLine;

                     row[3]= file;

                    table.Rows.Add(row);

                }

                myDS.Tables.Add(table);

                dataGrid.DataContext = table;

            }

            #region 界面文字 修改心率时间与心率
            if (App.MyConfiger.AppLanguage == laptop.Language.Chinese)
            {
                ImageBrush imgbrush = new ImageBrush();
                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                image.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/history_chinese_bg.png"));
                imgbrush.ImageSource = image.Source;
                myGrid.Background = imgbrush;

                // The Tables.Count check skips this loop when the folder did not exist and no
                // table was added.
                for (int i = 0; myDS.Tables.Count > 0 && i < myDS.Tables[0].Rows.Count; i++)
                {
                    myDS.Tables[0].Rows[i][1] = "心率：";
                }
            }
            #endregion
        }



        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not held down, so the empty catch lets
                // other mouse buttons pass without effect.
                this.DragMove();
            }
            catch (Exception)
            {


            }
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }







        private void image1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }



        private void button20_Click(object sender, EventArgs e)
        {
            // The selected row is found in the table, so a sorted grid still gives the row shown;
            // with no row selected nothing is done.
            int i = myDS.Tables[0].Rows.IndexOf((dataGrid.SelectedItem as DataRowView)?.Row);
            if (i < 0)
            {
                return;
            }

            ReplayHeartBeat _ReplayHeartBeat = new ReplayHeartBeat() ;

            _ReplayHeartBeat.FileName = myDS.Tables[0].Rows[i][3].ToString();

            // The file is deleted before the row, so if File.Delete throws, the entry stays in the
            // list.
            System.IO.File.Delete(_ReplayHeartBeat.FileName);

            // Delete only marks the row as deleted; the grid's default view hides it, and it stays
            // in Rows until changes are accepted.
            myDS.Tables[0].Rows[i].Delete();


        }

        private void button21_Click(object sender, EventArgs e)
        {
            int i = myDS.Tables[0].Rows.IndexOf((dataGrid.SelectedItem as DataRowView)?.Row);
            if (i < 0)
            {
                return;
            }

            ReplayHeartBeat _ReplayHeartBeat = new ReplayHeartBeat() ;
          
            _ReplayHeartBeat.Show();

            _ReplayHeartBeat.FileName = myDS.Tables[0].Rows[i][3].ToString();


            _ReplayHeartBeat.img1.Visibility = System.Windows.Visibility.Visible;


            // StartReplay runs on its own thread, so this handler returns at once; FileName is
            // already set before the thread starts.
            Thread thread = new Thread(_ReplayHeartBeat.StartReplay);

            thread.Start();


        }

    
    }
}
