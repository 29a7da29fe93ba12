/*
 * Maintains a custom member list stored in original.xml under a Members root. The document is
 * loaded once when the control loads, shown filtered by a name prefix, and edited through the
 * Name, ID, address and Log entry fields. Add, update and delete first change the in-memory
 * XmlDocument, then save it to the file, then rebuild the list with LoadData, which also empties
 * the entry fields. IDs are kept unique on add and update. View and send use the ID typed in the
 * entry field through the hosted ListUC.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml;


//----------------------------------------------------------------------------
//
//  ユーザーリスト用（カスタムリスト）
//
//----------------------------------------------------------------------------


namespace MixRaku
{
	public partial class DlgListCstm : UserControl
	{
		//---------------------------------------------------------------
		// ファイルパス定義
		//---------------------------------------------------------------

		private static readonly string m_sFilePath = "original.xml" ;


		/// <summary>
		/// Filled by the most recent LoadData. Add and delete use its first item's parent as the
		/// Members element, so LoadData must have run first.
		/// </summary>
		private XmlNodeList m_xNodeList ;

		/// <summary>
		/// In-memory copy of the file. Every edit changes it and then saves the whole document.
		/// </summary>
		private XmlDocument m_xDoc = new XmlDocument();
		private ListUC m_Uc = new ListUC();


		public DlgListCstm()
		{
			InitializeComponent();
		}

		//---------------------------------------------------------------
		// イベント処理
		//---------------------------------------------------------------

		// 初期処理
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// The relative path resolves against the current working directory. A missing or
			// malformed file makes Load throw.
			m_xDoc.Load(m_sFilePath);
			listView.Items.Clear();
			LoadData();

			EnableControl(true);
		}

		// コントロールの有効・無効
		private void EnableControl(bool bFlag)
		{
			BtnEntry.IsEnabled	= bFlag;
			BtnUpdate.IsEnabled	= bFlag;
			BtnDelete.IsEnabled	= bFlag;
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

			m_xNodeList = m_xDoc.SelectNodes("Members/Member");

			for(int i=0; i < m_xNodeList.Count; i++)
			{
				Member member = new Member();

				// Name is read for every node, while the other fields are read only for matches.
				// Each Member element needs Name, Id, Adrs and Log children, or InnerText is read
				// on a null node.
				member.Name	= m_xNodeList.Item(i).SelectSingleNode("Name").InnerText;

				if(member.Name.StartsWith(TxtSearch.Text))
				{
					member.Id	= m_xNodeList.Item(i).SelectSingleNode("Id").InnerText;
					member.Adrs	= m_xNodeList.Item(i).SelectSingleNode("Adrs").InnerText;
					member.Log	= m_xNodeList.Item(i).SelectSingleNode("Log").InnerText;
					this.listView.Items.Add(member);
				}
			}

			// The entry fields are emptied after every reload, so after an add, update or delete
			// the form starts blank, apart from CmbSend.
			InitalEntryControl();
		}

		// XMLエレメント生成
		private XmlElement CreateElementMember()
		{
			// Builds a detached Member element from the current entry fields, taking Log from
			// CmbSend. It has no effect until it is appended to the document.
			XmlElement name = m_xDoc.CreateElement("Name");
			XmlElement id	= m_xDoc.CreateElement("Id");
			XmlElement adrs	= m_xDoc.CreateElement("Adrs");
			XmlElement log	= m_xDoc.CreateElement("Log");

			XmlText text1 = m_xDoc.CreateTextNode(TxtName.Text);
			XmlText text2 = m_xDoc.CreateTextNode(TxtID.Text);
			XmlText text3 = m_xDoc.CreateTextNode(TxtAdrs.Text);
			XmlText text4 = m_xDoc.CreateTextNode(CmbSend.Text);
			
			name.AppendChild(text1);
			id.AppendChild(text2);
			adrs.AppendChild(text3);
			log.AppendChild(text4);
			
			XmlElement member = m_xDoc.CreateElement("Member");

			member.AppendChild(name);
			member.AppendChild(id);
			member.AppendChild(adrs);
			member.AppendChild(log);

			return member;
		}

		// 登録欄の初期化
		private void InitalEntryControl()
		{
			TxtName.Clear();
			TxtID.Clear();
			TxtAdrs.Clear();
		}

		// 指定IDのメンバーノード取得
		private XmlNode FindMemberNode(string sId)
		{
			// Linear scan using exact string equality, so " 42" and "42" are different IDs.
			// Returns the first match, or null if there is none.
			foreach(XmlNode xNode in m_xDoc.SelectNodes("Members/Member"))
			{
				XmlNode xId = xNode.SelectSingleNode("Id");
				if(xId != null && xId.InnerText == sId)
					return xNode;
			}
			return null;
		}

		// リスト選択時イベント処理
		private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// リストにアイテムが一つもない場合
			if(this.listView.SelectedItems.Count == 0)
				return;

			// サムネイル履歴リスト選択イベント処理
			Member member = (Member)this.listView.SelectedItems[0];

			// Copies the selected member into the entry fields, so Update, View and Send act on
			// it.
			TxtName.Text	= member.Name;
			TxtID.Text		= member.Id;
			TxtAdrs.Text	= member.Adrs;
			CmbSend.Text	= member.Log;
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

		// 新規登録ボタンのクリックイベント
		private void BtnEntry_Click(object sender, RoutedEventArgs e)
		{
			// Duplicate check against the typed ID. An empty ID also counts, so a second empty-ID
			// member is refused.
			XmlNode xUrl = FindMemberNode(TxtID.Text);
			if(xUrl != null)
			{
				MessageBox.Show("同一のＩＤは登録できません。");
			}
			else
			{
				listView.Items.Clear();

				// Xmlにデータがない場合
				if(m_xDoc.SelectNodes("Members/Member").Count == 0) 
				{
					// With no Member yet, the parent comes from the Members root, which must
					// already exist in the file.
					m_xDoc.SelectSingleNode("Members").AppendChild(CreateElementMember());
				}
				else
				{
					// Otherwise the new member is appended after the existing ones, under the
					// first member's parent.
					m_xNodeList.Item(0).ParentNode.AppendChild(CreateElementMember());
				}

				// Saving before reloading keeps the file and the list in step.
				m_xDoc.Save(m_sFilePath);
				LoadData();
			}
		}

		// 修正ボタンのクリックイベント
		private void BtnUpdate_Click(object sender, RoutedEventArgs e)
		{
			if(listView.SelectedItems.Count == 0)
			{
				MessageBox.Show("選択しているデータがありません。");
			}
			else
			{
				// The position is remembered because LoadData rebuilds the list and loses the
				// selection.
				int iSelectIndex = this.listView.SelectedIndex;
				Member member = (Member)this.listView.SelectedItems[0];
				
				// Looks up the node by the old ID, before the entry field's ID is written to it.
				XmlNode xUrl = FindMemberNode(member.Id);

				// 他のメンバーと同一のＩＤへの変更は登録と同じく受け付けない
				XmlNode xSame = FindMemberNode(TxtID.Text);
				// xSame equals xUrl when the ID is unchanged, which is allowed.
				if(xSame != null && xSame != xUrl)
				{
					MessageBox.Show("同一のＩＤは登録できません。");
					return;
				}

				xUrl.SelectSingleNode("Name").InnerText	= TxtName.Text;
				xUrl.SelectSingleNode("Id").InnerText	= TxtID.Text;
				xUrl.SelectSingleNode("Adrs").InnerText	= TxtAdrs.Text;
				xUrl.SelectSingleNode("Log").InnerText	= CmbSend.Text;

				m_xDoc.Save(m_sFilePath);
				LoadData();

				// Reselecting fires SelectionChanged, which refills the entry fields that LoadData
				// just emptied.
				this.listView.SelectedIndex = iSelectIndex;
			}
		}

		// 削除ボタンのクリックイベント
		private void BtnDelete_Click(object sender, RoutedEventArgs e)
		{
			if(listView.SelectedItems.Count == 0)
			{
				MessageBox.Show("選択しているデータがありません。");
			}
			else
			{
				// No is the default button, so pressing Enter does not delete.
				if(MessageBox.Show("削除してもよろしいですか？", "確認メッセージ", 
									MessageBoxButton.YesNo, MessageBoxImage.Question, 
									MessageBoxResult.No) == MessageBoxResult.Yes)
				{
					int iSelectIndex = this.listView.SelectedIndex;
					Member member = (Member)this.listView.SelectedItems[0];

					// Clearing the list drops the selection, which is why the member was captured
					// first.
					listView.Items.Clear();

					XmlNode xNode = FindMemberNode(member.Id);

					// The parent of the first loaded node is the Members element that holds every
					// member.
					m_xNodeList.Item(0).ParentNode.RemoveChild(xNode);

					InitalEntryControl();

					m_xDoc.Save(m_sFilePath);
					LoadData();
				}
			}
		}

		// 閲覧ボタンのクリックイベント
		private void BtnView_Click(object sender, RoutedEventArgs e)
		{
			// Uses the ID in the entry field rather than the selection, so a typed ID works
			// without selecting a row.
			m_Uc.View(TxtID.Text);
		}

		// 送信ボタンのクリックイベント
		private void BtnSend_Click(object sender, RoutedEventArgs e)
		{
			m_Uc.Send(TxtID.Text, TxtName.Text, TxtSubject.Text, TxtMsg.Text);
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
	} //end of class DlgListCstm
}
