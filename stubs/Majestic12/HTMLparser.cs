// Stand-in for the Majestic12 HTML parser: small working replacement written from its caller
// src/prefabs/NewsPage.cs, handing on to HtmlAgilityPack. Init parses the document; ParseNext
// hands out its tags and texts in document order, as a tokenizer would: an open tag for every
// element, a close tag only where the source has one, comments and script/style text left out.
using System.Collections.Generic;
using HtmlAgilityPack;

namespace Majestic12
{
    public enum HTMLchunkType
    {
        Text,
        OpenTag,
        CloseTag
    }

    public class HTMLchunk
    {
        public HTMLchunkType oType;

        /// <summary>Lower-case tag name; empty for text.</summary>
        public string sTag = string.Empty;

        /// <summary>The text of a Text chunk; empty for tags.</summary>
        public string oHTML = string.Empty;

        /// <summary>Number of attributes; names (lower case) and values are in sParams and sValues.</summary>
        public int iParams;
        public string[] sParams = new string[0];
        public string[] sValues = new string[0];
    }

    public class HTMLparser
    {
        /// <summary>Kept for the callers; the stand-in always fills sParams and sValues.</summary>
        public bool bKeepRawHTML;

        /// <summary>Decode entities in texts and attribute values.</summary>
        public bool bDecodeEntities;

        /// <summary>Kept for the callers; bDecodeEntities decodes all entities.</summary>
        public bool bDecodeMiniEntities;

        /// <summary>Leave out texts that are only white space.</summary>
        public bool bCompressWhiteSpaceBeforeTag;

        private readonly Queue<HTMLchunk> _chunks = new Queue<HTMLchunk>();

        /// <summary>Kept for the callers; the stand-in has only the array mode.</summary>
        public void SetChunkHashMode(bool hashMode)
        {
        }

        public void Init(string html)
        {
            _chunks.Clear();
            var document = new HtmlDocument();
            document.LoadHtml(html ?? string.Empty);
            AddChildren(document.DocumentNode);
        }

        /// <summary>The next chunk, or null at the end of the document.</summary>
        public HTMLchunk ParseNext()
        {
            return _chunks.Count > 0 ? _chunks.Dequeue() : null;
        }

        private void AddChildren(HtmlNode parent)
        {
            foreach (var node in parent.ChildNodes)
            {
                if (node.NodeType == HtmlNodeType.Element)
                {
                    AddElement(node);
                }
                else if (node.NodeType == HtmlNodeType.Text && parent.Name != "script" && parent.Name != "style")
                {
                    string text = ((HtmlTextNode)node).Text;
                    if (bCompressWhiteSpaceBeforeTag && text.Trim().Length == 0)
                        continue;
                    _chunks.Enqueue(new HTMLchunk { oType = HTMLchunkType.Text, oHTML = Decode(text) });
                }
            }
        }

        private void AddElement(HtmlNode node)
        {
            var open = new HTMLchunk { oType = HTMLchunkType.OpenTag, sTag = node.Name };
            int count = node.Attributes.Count;
            open.iParams = count;
            open.sParams = new string[count];
            open.sValues = new string[count];
            for (int i = 0; i < count; i++)
            {
                open.sParams[i] = node.Attributes[i].Name;
                open.sValues[i] = Decode(node.Attributes[i].Value ?? string.Empty);
            }
            _chunks.Enqueue(open);

            AddChildren(node);

            // HtmlAgilityPack gives an element closed in the source an end node of the same name;
            // one closed only implicitly or by itself (<br>, <img/>, <li> without </li>) has none.
            if (node.EndNode != null && node.EndNode != node && node.EndNode.Name == node.Name)
                _chunks.Enqueue(new HTMLchunk { oType = HTMLchunkType.CloseTag, sTag = node.Name });
        }

        private string Decode(string text)
        {
            return bDecodeEntities ? HtmlEntity.DeEntitize(text) : text;
        }
    }
}
