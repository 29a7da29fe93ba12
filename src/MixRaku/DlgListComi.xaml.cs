/*
 * Shows the member list returned by a hosted ListUC in a single-selection list view, filtered by a
 * name prefix typed into the search box. The user can view or message the selected member through
 * that same ListUC. The one ListUC instance is created with this control, placed into the
 * WindowsFormsHost when the host loads, and used by every action.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;


//----------------------------------------------------------------------------
//
//  ユーザーリスト用（私のコミュニティ）
//
//----------------------------------------------------------------------------


namespace MixRaku
{
	public partial class DlgListComi : UserControl
	{
		/// <summary>
		/// Shared by loading, viewing and sending, and also shown on screen as the WindowsFormsHost
		/// child.
		/// </summary>
		private ListUC m_Uc = new ListUC();


		public DlgListComi()
		{
			InitializeComponent();
		}

		//---------------------------------------------------------------
		// イベント処理
		//---------------------------------------------------------------

		// 初期処理
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.LoadData();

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
			this.listView.Items.Clear();

			// Each entry is cast to Member below, so the returned list must hold only Member
			// objects.
			ArrayList list = m_Uc.GetMemberList4_MyComu();

			for(int i=0; i < list.Count; i++)
			{
				Member member = (Member)list[i];

				// An empty search box matches every name, so clearing the search shows the whole
				// list. StartsWith(string) is case-sensitive and culture-sensitive.
				if(member.Name.StartsWith(TxtSearch.Text))
				{
					this.listView.Items.Add(member);
				}
			}

			// Shows how many rows passed the filter, for example "12件".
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

			// Round-trips the ID through int, which drops any surrounding spaces or leading zeros,
			// for example " 0042" becomes "42". A non-numeric ID throws FormatException here.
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

			// Subject and message come from the text boxes, and the recipient comes from the
			// selected row.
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
			// The ListUC is only displayed once it is attached here, but it is already used by
			// LoadData at window load.
			this.WindowsFormsHost.Child = m_Uc;
		}
	} //end of class DlgListComi
}
