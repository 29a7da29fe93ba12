/*
 * Lists members taken from an Atom feed in mylog.xml, after first calling ListUC.GetMyLog when the
 * control loads. Each feed entry's title becomes the member name, and its id, trimmed and
 * right-aligned, becomes the member ID. The list is filtered by a name prefix, and view and send
 * act on the selected member through the same hosted ListUC.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;


//----------------------------------------------------------------------------
//
//  ユーザーリスト用（ログイン順）
//
//----------------------------------------------------------------------------


namespace MixRaku
{
	public partial class DlgListLog : UserControl
	{

		private XmlNodeList m_xNodeList ;

		private XmlDocument m_xDoc = new XmlDocument();
		private ListUC m_Uc = new ListUC();


		public DlgListLog()
		{
			InitializeComponent();
		}

		//---------------------------------------------------------------
		// イベント処理
		//---------------------------------------------------------------

		// 初期処理
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Runs before mylog.xml is loaded, and this order is kept.
			m_Uc.GetMyLog();

			m_xDoc.Load("mylog.xml");
			listView.Items.Clear();
			LoadData();

			EnableControl(true);
		}

		// コントロールの有効・無効
		private void EnableControl(bool bFlag)
		{
			BtnSearch.IsEnabled	= bFlag;
			BtnSend.IsEnabled	= bFlag;
			BtnView.IsEnabled	= bFlag;
		}


		//------------------------------------------------------------------
		//　リストインスタンス存在時イベント処理
		//------------------------------------------------------------------

		// リスト作成時イベント処理
		private void listView_Loaded(object sender, RoutedEventArgs e)
		{
			this.listView.SelectionMode = SelectionMode.Single;
		}

		// データ読込み
		private void LoadData()
		{
			listView.Items.Clear();

			XmlNamespaceManager  nsmgr = new XmlNamespaceManager(m_xDoc.NameTable);
			// Namespaced Atom elements can only be matched in XPath through a prefix, so "smpl" is
			// mapped to the Atom namespace and used in every query.
			nsmgr.AddNamespace("smpl", "http://www.w3.org/2005/Atom");

			m_xNodeList = m_xDoc.SelectNodes("smpl:feed/smpl:entry", nsmgr);

			for(int i=0; i < m_xNodeList.Count; i++)
			{
				Member member = new Member();

				// Each entry must have a title, and the title is the text that the search prefix
				// is matched against.
				member.Name	= m_xNodeList.Item(i).SelectSingleNode("smpl:title", nsmgr).InnerText;

				if(member.Name.StartsWith(TxtSearch.Text))
				{
					string	id	= m_xNodeList.Item(i).SelectSingleNode("smpl:id", nsmgr).InnerText;
					// Keeps everything after the first 39 characters. An id of fewer than 39
					// characters throws ArgumentOutOfRangeException.
					member.Id = id.Substring(39,id.Length-39);
					// Parses the ID and right-aligns it to width 10, for example "123" becomes "
					// 123", so padded non-negative IDs compare as text in numeric order.
					member.Id = string.Format("{0,10}", int.Parse(member.Id));
					this.listView.Items.Add(member);
				}
			}

			lblCount.Content = this.listView.Items.Count + "件";
		}

		// Searchボタンのクリックイベント
		private void BtnSearch_Click(object sender, RoutedEventArgs e)
		{
			LoadData();
		}

		// クリアボタンのクリックイベント
		private void BtnClear_Click(object sender, RoutedEventArgs e)
		{
			TxtSearch.Clear();
			LoadData();
		}

		// 閲覧ボタンのクリックイベント
		private void BtnView_Click(object sender, RoutedEventArgs e)
		{
			if(this.listView.SelectedItems.Count == 0)
			{
				MessageBox.Show("選択しているデータがありません。");
				return;
			}

			// サムネイル履歴リスト選択イベント処理
			Member member = (Member)this.listView.SelectedItems[0];

			// int.Parse accepts the padding spaces and ToString drops them, for example "
			// 123" becomes "123".
			string id = int.Parse(member.Id).ToString();

			m_Uc.View(id);
		}

		// 送信ボタンのクリックイベント
		private void BtnSend_Click(object sender, RoutedEventArgs e)
		{
			if(this.listView.SelectedItems.Count == 0)
			{
				MessageBox.Show("選択しているデータがありません。");
				return;
			}

			Member member = (Member)this.listView.SelectedItems[0];

			string id = int.Parse(member.Id).ToString();

			// The recipient is the selected row, and the subject and body come from the text
			// boxes.
			m_Uc.Send(id, member.Name, TxtSubject.Text, TxtMsg.Text);
		}

		// GridViewColumnヘッダクリックイベント処理
		private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
		{
			listView.GridViewColumnHeader_Click(sender, e);
		}

		// WindowsFormsHostインスタンス存在時イベント処理
		private void WindowsFormsHost_Loaded(object sender, RoutedEventArgs e)
		{
			this.WindowsFormsHost.Child = m_Uc;
		}

		private void BtnPrint_Click(object sender, RoutedEventArgs e)
		{
			// The print dialog receives the list view as it is currently filtered.
			DlgPrint dlg = new DlgPrint(this.listView);
			dlg.ShowDialog();
		}
	} //end of class DlgListLog
}
