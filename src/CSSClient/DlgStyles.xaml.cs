/*
 * Handles the close, maximize, minimize and drag-to-move events raised by controls inside a custom
 * window template. Each handler reaches the owning Window through the sender's TemplatedParent, so
 * these controls have to sit directly in a Window's control template for the cast to succeed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


//----------------------------------------------------------------------------
//
//  Styleクラス
//
//----------------------------------------------------------------------------


namespace CSSClient
{
	public partial class DlgStyle
	{
		//--------------------------------------------------
		//	ヘッダーフッターコントロールイベント定義
		//--------------------------------------------------

		// クローズボタン押下時イベント
		private void OnClose(object sender, RoutedEventArgs e)
		{
			Window window = (Window)((Button)sender).TemplatedParent;
			window.Close();
		}

		// 最大化・最小化イベント
		private void OnMaximam(object sender, RoutedEventArgs e)
		{
			System.Windows.Window window = (System.Windows.Window)((FrameworkElement)sender).TemplatedParent;
			// Toggles between the two states: a maximized window returns to Normal, and any other
			// state, including minimized, becomes Maximized.
			window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
		}
		private void OnMimimam(object sender, RoutedEventArgs e)
		{
			System.Windows.Window window = (System.Windows.Window)((Button)sender).TemplatedParent;
			// A minimized window returns to Normal, and any other state becomes Minimized.
			window.WindowState = window.WindowState == WindowState.Minimized ? WindowState.Normal : WindowState.Minimized;
		}

		// ウインドウタイトル部分をドラッグすると、移動処理
		private void OnMove(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			Window window = (Window)((FrameworkElement)sender).TemplatedParent;
			// DragMove only works while the left mouse button is held down, so this handler should
			// stay bound to a mouse-down event.
			window.DragMove();
		}

	} //end of class DlgStyle
}
