/*
 * Sorts the rows of a ListView when a GridView column header is clicked, by the property path
 * bound to that column. The two fields hold the last sort, so clicking the same column again
 * reverses it, and a click on any other column starts ascending.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


//----------------------------------------------------------------------------
//
//  ソート機能付きリストビュー
//
//----------------------------------------------------------------------------


namespace CstmControls
{
	public class CstmListView : ListView
	{
		// 前回ソートした列のプロパティ名と方向
		private string m_sSortProperty;
		private ListSortDirection m_eSortDirection;

		// GridViewColumnヘッダクリックイベント処理
		public void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
		{
			GridViewColumnHeader header = (GridViewColumnHeader)e.OriginalSource;

			// 最終列の右側の余白には列がないため、並びはそのまま
			if(header.Column == null)
				return;

			string sProperty = ((Binding)header.Column.DisplayMemberBinding).Path.Path;

			// 同じ列を続けてクリックした場合は逆順
			ListSortDirection eDirection = ListSortDirection.Ascending;
			// Three clicks on one column give Ascending, Descending, then Ascending again, because
			// only a stored Ascending flips.
			if(sProperty == m_sSortProperty && m_eSortDirection == ListSortDirection.Ascending)
				eDirection = ListSortDirection.Descending;

			// ItemsSourceを使わずItemsに直接追加しているため、ビューでソートする
			Items.SortDescriptions.Clear();
			Items.SortDescriptions.Add(new SortDescription(sProperty, eDirection));

			m_sSortProperty		= sProperty;
			m_eSortDirection	= eDirection;
		}
	} //end of class CstmListView
}
