/*
 * Shows one child window at a time inside an MDI container, swapping it for each menu choice. Each
 * menu handler builds a fresh user control and passes it with a title to DlgOpen, which removes
 * the current child before adding the new one. The constructor opens the user settings control
 * straight away and disables the community-list menu item. Help opens a text file through the
 * shell, and Version shows a modal dialog.
 */
using System.Windows;
using System.Windows.Controls;
using WPF.MDI;

namespace MixRaku
{
	/// <summary>
	/// DlgMain.xaml の相互作用ロジック
	/// </summary>
	public partial class DlgMain : Window
	{
		public DlgMain()
		{
			this.InitializeComponent();

			// Nothing in this class enables this item again, so its click handler is not reached
			// from the menu while the window is open.
			mnuMixListComi.IsEnabled = false;

			DlgUser dlg = new DlgUser();
			this.DlgOpen(dlg, "ユーザー設定");
		}

        private void mnuMixList_Click(object sender, RoutedEventArgs e)
        {
            DlgListCstm dlg = new DlgListCstm();
            this.DlgOpen(dlg, "カスタムリスト");
        }

        private void mnuMixListMyMix_Click(object sender, RoutedEventArgs e)
        {
            DlgListMyMix dlg = new DlgListMyMix();
            this.DlgOpen(dlg, "マイミクリスト");
        }

        private void mnuMixListLog_Click(object sender, RoutedEventArgs e)
        {
            DlgListLog dlg = new DlgListLog();
            this.DlgOpen(dlg, "あしあとリスト");
        }

        private void mnuMixListComi_Click(object sender, RoutedEventArgs e)
        {
            DlgListComi dlg = new DlgListComi();
            this.DlgOpen(dlg, "コミュリスト");
        }
        private void mnuMixUser_Click(object sender, RoutedEventArgs e)
        {
            DlgUser dlg = new DlgUser();
            this.DlgOpen(dlg, "ユーザー設定");
        }

        /// <summary>
        /// Only index 0 is removed, so the container keeps at most one child as long as every child
        /// is added through this method.
        /// </summary>
        void DlgOpen(UserControl dlg, string title)
        {
            // 小ウィンドウを開く
            if (Container.Children.Count != 0)
            {
                Container.Children.RemoveAt(0);
            }

            System.Collections.ObjectModel.ObservableCollection<MdiChild> mdis = Container.Children;
            MdiChild mdi = new MdiChild();
            
            mdi.Content = dlg;
            // The extra 20 units on each axis leave room around the control. For example, a
            // 300x200 control gets a 320x220 child window.
            mdi.Width = dlg.Width + 20;
            mdi.Height = dlg.Height + 20;
            mdi.Title = title;
            mdi.Margin = new Thickness(0, 0, 0, 0);
            mdi.HorizontalAlignment = HorizontalAlignment.Left;
            mdis.Add(mdi);
        }

        private void mnuClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void mnuHelp_Click(object sender, RoutedEventArgs e)
        {
            // The file name is relative, so it resolves against the process's current working
            // directory.
            System.Diagnostics.Process.Start("Reame.txt");
        }

        private void mnuVersion_Click(object sender, RoutedEventArgs e)
        {
            DlgVersion dlg = new DlgVersion();
            dlg.ShowDialog();
        }
    }
}
