// Stand-in for the MSHTML type library, which no package registry serves. It holds only what
// ListUC.GetMemberList4_MyComu calls: write a page into a document, then walk its elements by
// tag name. The parsing is handed on to HtmlAgilityPack.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HtmlAgilityPack;

namespace MSHTML
{
    public interface HTMLDocument
    {
    }

    public interface IHTMLDocument2
    {
        void write(params object[] psarray);
    }

    public interface DispHTMLDocument
    {
        IHTMLElementCollection all { get; }
    }

    public interface IHTMLElementCollection : IEnumerable
    {
        object tags(object tagName);
    }

    public interface IHTMLElement
    {
        string innerHTML { get; }
    }

    public class HTMLDocumentClass : HTMLDocument, IHTMLDocument2, DispHTMLDocument
    {
        private readonly StringBuilder text = new StringBuilder();

        public void write(params object[] psarray)
        {
            foreach (object part in psarray)
            {
                text.Append(part);
            }
        }

        public IHTMLElementCollection all
        {
            get
            {
                // Every read of all parses the text written so far into a new fixed snapshot, so
                // later writes do not reach a collection already taken; in MSHTML, all is a live
                // collection of the document.
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(text.ToString());
                return new HTMLElementCollection(doc.DocumentNode.Descendants().Where(n => n.NodeType == HtmlNodeType.Element));
            }
        }
    }

    internal class HTMLElementCollection : IHTMLElementCollection
    {
        private readonly List<HtmlNode> nodes;

        public HTMLElementCollection(IEnumerable<HtmlNode> nodes)
        {
            this.nodes = nodes.ToList();
        }

        public object tags(object tagName)
        {
            return new HTMLElementCollection(nodes.Where(n => string.Equals(n.Name, (string)tagName, StringComparison.OrdinalIgnoreCase)));
        }

        public IEnumerator GetEnumerator()
        {
            return nodes.Select(n => (IHTMLElement)new HTMLElement(n)).GetEnumerator();
        }
    }

    internal class HTMLElement : IHTMLElement
    {
        private readonly HtmlNode node;

        public HTMLElement(HtmlNode node)
        {
            this.node = node;
        }

        public string innerHTML
        {
            get { return node.InnerHtml; }
        }
    }
}
