/*
 * Edits the user, password and Id values kept in login.xml. The file is read into the text boxes
 * when the control loads, and written back when Entry is clicked. Input to the three boxes is kept
 * to plain characters, and the Id box to digits.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Windows.Threading;

namespace MixRaku
{
    public partial class DlgUser : UserControl
    {
        static readonly string sFileName = ("login.xml");
        private XmlDocument m_xDoc = new XmlDocument();

        public DlgUser()
        {
            InitializeComponent();
            // Default Id, which Window_Loaded overwrites with the stored value.
            this.txtId.Text = "1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A missing file, or a missing Login/User, Pass or Id node, throws here or in the
            // lines below.
            m_xDoc.Load(sFileName);
            this.txtUser.Text = m_xDoc.SelectSingleNode("Login/User").InnerText;
            this.txtPass.Text = m_xDoc.SelectSingleNode("Login/Pass").InnerText;
            this.txtId.Text  = m_xDoc.SelectSingleNode("Login/Id").InnerText;
        }

        private void BtnEntry_Click(object sender, RoutedEventArgs e)
        {
            m_xDoc.SelectSingleNode("Login/User").InnerText = this.txtUser.Text;
            m_xDoc.SelectSingleNode("Login/Pass").InnerText = this.txtPass.Text;
            m_xDoc.SelectSingleNode("Login/Id").InnerText = this.txtId.Text; ;
            // ファイルに保存する
            m_xDoc.Save(sFileName);
            MessageBox.Show("登録が完了しました。");
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            this.txtUser.Clear();
            this.txtPass.Clear();
            this.txtId.Clear();
        }

        private void txtUser_GotFocus(object sender, RoutedEventArgs e)
        {
            // Turns the IME off so text is typed directly rather than through composition.
            InputMethod.Current.ImeState = InputMethodState.Off;
        }

        private void txtPass_GotFocus(object sender, RoutedEventArgs e)
        {
            InputMethod.Current.ImeState = InputMethodState.Off;
        }

        private void txtId_GotFocus(object sender, RoutedEventArgs e)
        {
            InputMethod.Current.ImeState = InputMethodState.Off;
        }

        private void txtId_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Allows only top-row and keypad digits, Backspace, the arrow keys and Tab; any other
            // key is marked handled, so it never reaches the box.
            if (((e.Key < Key.D0) || (e.Key > Key.D9))
            && ((e.Key < Key.NumPad0) || (e.Key > Key.NumPad9))
            && e.Key != Key.Back && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up && e.Key != Key.Down
            && e.Key != Key.Tab)
            {
                e.Handled = true;
            }
        }
    }
}
