// Stand-in for the WPF.MDI library, which no package registry serves. It holds only what
// DlgMain uses: a container that shows its Children, and a child that shows a title above its
// content. No theme, dragging or resizing.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace WPF.MDI
{
    public class MdiContainer : ItemsControl
    {
        public MdiContainer()
        {
            ItemsSource = Children;
        }

        public ObservableCollection<MdiChild> Children { get; } = new ObservableCollection<MdiChild>();
    }

    public class MdiChild : HeaderedContentControl
    {
        public string Title
        {
            get { return (string)Header; }
            set { Header = value; }
        }
    }
}
