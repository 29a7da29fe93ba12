/*
 * Builds a paged printout of the Member items in a ListView and shows it in the window's document
 * viewer. The constructor calls Print, which splits the items into chunks of up to 50 source rows
 * and skips members whose Log holds a cross mark. Each chunk goes into its own two-column
 * ListView, which sits in a paragraph of a FlowDocument. The flow document is then paginated into
 * an XPS file in the working directory and reopened read-only for the viewer.
 */
using System;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows.Data;

namespace MixRaku
{
    /// <summary>
    /// DlgPrint.xaml の相互作用ロジック
    /// </summary>
    public partial class DlgPrint : Window
    {
        ListView list;

        public DlgPrint(ListView list)
        {
            InitializeComponent();
            this.list = list;
            this.Print();
        }

        void Print()
        {
            FlowDocumentPageViewer docViewer = new FlowDocumentPageViewer();
            FlowDocument doc = new FlowDocument();
            doc.ColumnWidth = 600;
            docViewer.Document = doc;

            int j = 0;
            // i takes the value of j at the end of each pass, so each chunk starts where the
            // previous one stopped. The loop ends once j reaches Items.Count.
            for (int i = 0; i < list.Items.Count; i = j)
            {
                GridView listView = new GridView();
                GridViewColumn gvcId = new GridViewColumn { Header = "Id", DisplayMemberBinding = new Binding("Id"), Width = 200 };
                GridViewColumn gvcName = new GridViewColumn { Header = "Name", DisplayMemberBinding = new Binding("Name"), Width = 200 };
                listView.Columns.Add(gvcId);
                listView.Columns.Add(gvcName);

                ListView pagelist = new ListView();
                pagelist.View = listView;

                // k counts source rows, skipped ones included, so a page shows at most 50 members
                // and possibly fewer. For example, 120 items with none skipped give chunks of 50,
                // 50 and 20.
                for (int k = 0; k < 50; k++)
                {
                    // Every item must be a Member, or this cast throws.
                    Member m = (Member)list.Items[j];
                    // A skipped row still advances j. The end check inside this branch stops the
                    // scan at the last item, so Items[j] is never read past the end.
                    if (!string.IsNullOrEmpty(m.Log) && m.Log.Equals("×"))
                    {
                        if (list.Items.Count == (j + 1))
                        {
                            j++;
                            break;
                        }

                        j++;
                        continue;
                    }

                    pagelist.Items.Add(m);

                    // Breaking at the last item leaves j equal to Count, which also ends the outer
                    // loop.
                    if (list.Items.Count == (j + 1))
                    {
                        j++;
                        break;
                    }

                    j++;
                }

                // The inline container lets a ListView, which is a UI element, sit inside a
                // paragraph of the flow document.
                System.Windows.Documents.InlineUIContainer uiContainer = new InlineUIContainer();
                uiContainer.Child = pagelist;
                doc.Blocks.Add(new Paragraph(uiContainer));
            }

            DocumentPaginator paginator = docViewer.Document.DocumentPaginator;

            // FileMode.Create replaces any earlier test.xps, so each print overwrites the previous
            // file.
            using (Package package = Package.Open(@"test.xps", System.IO.FileMode.Create))
            {
                using (XpsDocument xpsDoc = new XpsDocument(package, System.IO.Packaging.CompressionOption.Maximum))
                {
                    XpsSerializationManager xpsSerMgr = new XpsSerializationManager(new XpsPackagingPolicy(xpsDoc), false);
                    // Saving through the paginator writes the flow content as fixed pages into the
                    // package.
                    xpsSerMgr.SaveAsXaml(paginator);
                }
            }

            // Reading the file back shows the paginated fixed pages rather than the live flow
            // document. The viewer loads pages from it lazily, so it stays open until the window
            // closes.
            XpsDocument xpsDoc2 = new XpsDocument(@"test.xps", System.IO.FileAccess.Read);
            this.documentViewer.Document = xpsDoc2.GetFixedDocumentSequence();
            this.Closed += (s, e) => xpsDoc2.Close();

        }

    }
}
