/*
 * Shows the entries of an Atom feed stored in mymix.xml as Member rows filtered by a title prefix,
 * and passes the selected row to the hosted ListUC control to view or send. The XML is loaded
 * once, when the control loads. After that, Search and Clear only re-filter that in-memory
 * document through LoadData. View and Send both turn the padded Id back into a plain number string
 * before calling ListUC.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using System.Xml;

namespace MixRaku
{
    public partial class DlgListMyMix : UserControl
    {
        /// <summary>
        /// Entry nodes found by the most recent LoadData run; the list is rebuilt on every call.
        /// </summary>
        private XmlNodeList m_xNodeList;
        private XmlDocument m_xDoc = new XmlDocument();
        private ListUC m_Uc = new ListUC();

        public DlgListMyMix()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // GetMyMix runs before the file is read, and Load throws if mymix.xml is missing or
            // not well-formed.
            m_Uc.GetMyMix();
            m_xDoc.Load("mymix.xml");
            this.listView.Items.Clear();
            LoadData();
            EnableControl(true);
        }

        private void EnableControl(bool bFlag) 
        {
            this.BtnSearch.IsEnabled = bFlag;
            this.BtnSend.IsEnabled = bFlag;
            this.BtnView.IsEnabled = bFlag;
        }

        private void listView_Loaded(object sender, RoutedEventArgs e)
        {
            listView.SelectionMode = System.Windows.Controls.SelectionMode.Single;
        }

        private void LoadData()
        {
            this.listView.Items.Clear();
            XmlNamespaceManager xnm = new XmlNamespaceManager(this.m_xDoc.NameTable);
            xnm.AddNamespace("smpl", "http://www.w3.org/2005/Atom");

            // The smpl prefix is bound to the Atom namespace just above; without the manager the
            // prefixed path would not match entries in that namespace.
            m_xNodeList = m_xDoc.SelectNodes("smpl:feed/smpl:entry", xnm);
            for (int i = 0; i < m_xNodeList.Count; i++)
            {
                Member Member = new Member();
                Member.Name = m_xNodeList.Item(i).SelectSingleNode("smpl:title", xnm).InnerText;
                // An empty search box matches every title, since every string starts with the
                // empty string.
                if (Member.Name.StartsWith(this.TxtSearch.Text))
                {
                    Member.Id = m_xNodeList.Item(i).SelectSingleNode("smpl:id", xnm).InnerText;
                    // Keeps only the text after the first 33 characters; a shorter id makes
                    // Substring throw.
                    Member.Id = Member.Id.Substring(33, Member.Id.Length - 33);
                    // int.Parse throws on a non-numeric remainder; the number is right-aligned in
                    // ten characters, so 123 becomes seven spaces followed by 123.
                    Member.Id = string.Format("{0,10}", int.Parse(Member.Id));
                    this.listView.Items.Add(Member);
                }
            }
            // カウンター
            this.lblCount.Content = this.listView.Items.Count + "件";
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            this.TxtSearch.Clear();
            LoadData();
        }

        private void BtnView_Click(object sender, RoutedEventArgs e)
        {
            if (listView.SelectedItems.Count == 0)
            {
                return;
            }
            Member member = (Member)listView.SelectedItems[0];
            // アトムXMLでRakutenIDを取得する
            string s = int.Parse(member.Id).ToString();            
            m_Uc.View(s);
        }

        private void BtnSend_Click(object sender, RoutedEventArgs e)
        {
            if (listView.SelectedItems.Count == 0)
            {
                return;
            }
            Member member = (Member)listView.SelectedItems[0];

            // アトムXMLでRakutenIDを取得する
            string s = int.Parse(member.Id).ToString();

            // Subject and message are passed exactly as typed, together with the row's name.
            m_Uc.Send(s, member.Name, TxtSubject.Text, TxtMsg.Text);
        }

        #region ListView ソートイベント
        /// <summary>
        /// ソートイベント用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            listView.GridViewColumnHeader_Click(sender, e);
        }
        #endregion

        private void WindowsFormsHost_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the Windows Forms ListUC inside this WPF host; the load and button handlers use
            // the same instance.
            WindowsFormsHost.Child = m_Uc;
        }


        #region 一覧の印刷
        /// <summary>
        /// 一覧印刷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Opens the print dialog modally over the list as it is currently filtered.
            DlgPrint Dialog = new DlgPrint(listView);
            Dialog.ShowDialog();
        }
        #endregion
    }
}
