/*
 * Builds the news page from an HTML message by turning it into Unity rich-text blocks and image
 * blocks inside contentContainer. OnEnable fetches the news and rebuilds only when the date
 * differs from the last one built. UpdateData clears the old blocks, fills in the date and
 * headline, and hands the HTML to CreateNews. CreateNews walks the parser's chunks: images go to
 * CreateImageFromChunk and everything else goes through Parse. Parse appends rich-text tags and
 * keeps state across chunks in the _parsing fields, the span counter and the current link URL.
 * Text gathered between two images becomes one Text block.
 */
using Majestic12;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class NewsPage : Page
    {

        public Text _txtDate;
        public Text _textHeadline;
        public GameObject contentContainer;
        
        public Text textElement;
        public NewsImage imageElement;

        /// <summary>
        /// Only these seven keywords are valid font-size values. Parse reads this table with the
        /// indexer, so any other value throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, int> FONT_SIZES = new Dictionary<string, int>
        {
            { "xx-small", 15 },
            { "x-small", 20 },
            { "small", 25 },
            { "medium", 30 },
            { "large", 35 },
            { "x-large", 40 },
            { "xx-large", 45 }
        };
        /// <summary>
        /// Holds the span depth at which a coloured span opened, or -1. Parse closes the colour
        /// only when the span at that same depth closes.
        /// </summary>
        private int _parsingColored = -1;
        private int _parsingSized = -1;
        /// <summary>
        /// -1 outside lists and 0 right after &lt;ol&gt; or &lt;ul&gt;; after that it counts the
        /// &lt;li&gt; tags seen so far, and that count becomes the item number.
        /// </summary>
        private int _parsingListEntry = -1;
        private int _spanCount;
        /// <summary>
        /// Holds the href of the enclosing &lt;a&gt;, or is empty. Images created inside a link
        /// pass it on to NewsImage and become clickable.
        /// </summary>
        private string _linkUrl = string.Empty;
        private bool _parsedListIsNumbered;
        /// <summary>
        /// Date of the news last built, null until the first build. OnEnable compares against it to
        /// skip rebuilding the same news.
        /// </summary>
        private DateTime? _lastParse;

        void OnEnable()
        {
            new GetNews().Run(result =>
            {
                // A date equal to the last build means the page already shows this news, so the
                // rebuild is skipped.
                if (_lastParse.HasValue && _lastParse.Value == result.news.dt)
                    return;

                UpdateData(result.news);
            });
        }

        public void UpdateData(GetNews.News news)
        {
            Clear();

            // The "g" format gives the short date and short time of the current culture, applied
            // after conversion to local time.
            _txtDate.text = string.Format("{0:g}", news.dt.ToLocalTime());
            _textHeadline.text = news.title;
            
            CreateNews(news.message);
            
            // This is set only after the build finished, so a build that throws is tried again on
            // the next enable.
            _lastParse = news.dt;
        }

        public override string GetTitle()
        {
			return Models.i18n.Get("news");
        }

        private void CreateNews(string html)
        {
            
            var parser = new HTMLparser();
            // Entities are decoded and whitespace before tags is compressed. Parse checks
            // bCompressWhiteSpaceBeforeTag to drop text chunks that hold only whitespace.
            parser.SetChunkHashMode(false);
            parser.bKeepRawHTML = true;
            parser.bDecodeEntities = true;
            parser.bDecodeMiniEntities = true;
            parser.bCompressWhiteSpaceBeforeTag = true;

            parser.Init(html);

            string text = string.Empty;
            HTMLchunk chunk;
            while ((chunk = parser.ParseNext()) != null)
            {
                if (chunk.sTag == "img")
                {
                    // An image splits the text: whatever came before it becomes its own block, so
                    // the blocks keep document order.
                    if (text != string.Empty)
                    {
                        // if there is text saved, create text object before image
                        CreateText(text);
                        text = string.Empty;
                    }
                   
                    CreateImageFromChunk(chunk);
                }
                else
                {
                    text += Parse(parser, chunk);
                }
            }

            // if there is still text to add, do so
            if (text != string.Empty)
            {
                CreateText(text);
            }
        }

        private void Clear()
        {
            foreach (Transform t in contentContainer.transform)
            {
                Destroy(t.gameObject);
            }
        }

        private void CreateText(string text)
        {
            // The first pattern has no Multiline option, so ^ matches only at the very start. Any
            // leading run of newlines, even an empty one, becomes exactly one, so "\n\n\nHi" and
            // "Hi" both start with a single "\n". The second pattern turns three or more newlines
            // anywhere into one blank line.
            text = Regex.Replace(text, @"^([\n]*)", "\n");
            text = Regex.Replace(text, @"([\n]{3,})", "\n\n");

            var newText = contentContainer.AddInstance(textElement);
            newText.text = text;
        }

        private void CreateImage(string imageUrl, float width = -1, float height = -1)
        {
            var instance = contentContainer.AddInstance(imageElement);
            instance.SetImage(imageUrl, width, height, _linkUrl);
        }

        private void CreateImageFromChunk(HTMLchunk chunk)
        {
            var attributes = GetAttributes(chunk);
            // StringDictionary returns null for a missing key, so a missing src and an empty src
            // both throw.
            if (String.IsNullOrEmpty(attributes["src"]))
                throw new ArgumentException("img src must not be empty");
                
            string url = attributes["src"];

            // Width and height must be plain integers, because int.Parse throws on a value such as
            // "100px". A missing width passes -1, which NewsImage treats as no requested width.
            int width = attributes.ContainsKey("width") ? int.Parse(attributes["width"]) : -1;
            int height = attributes.ContainsKey("height") ? int.Parse(attributes["height"]) : -1;
            
            CreateImage(url, width, height);
        }

        /// <summary>
        /// Parses the chunk and returns an appropriate string for the rich text fields
        /// </summary>
        private string Parse(HTMLparser parser, HTMLchunk chunk)
        {
            string text = string.Empty;
            string tag = chunk.sTag;
            
            switch (chunk.oType)
            {
                case HTMLchunkType.OpenTag:
                {
                    // For open tags, <br> adds a newline, <a> only remembers its href, <strong>
                    // and <em> map to <b> and <i>, a list tag resets the counter and <li> advances
                    // it. Any other tag adds nothing.
                    if (tag == "br")
                        text += "\n";
                    else if (tag == "a")
                    {
                        var attributes = GetAttributes(chunk);
                        if (attributes.ContainsKey("href"))
                            _linkUrl = attributes["href"];
                    }
                    else if (tag == "strong")
                    {
                        text += "<b>";
                    }
                    else if (tag == "em")
                    {
                        text += "<i>";
                    }
                    else if (tag == "ol" || tag == "ul")
                    {
                        _parsingListEntry = 0;
                        _parsedListIsNumbered = tag == "ol";
                    }
                    else if (tag == "li")
                    {
                        _parsingListEntry++;
                    }
                    else if (tag == "span")
                    {
                        // The counter goes up for every span, styled or not, so closing tags can
                        // be matched by depth.
                        _spanCount++;
                        
                        var attributes = GetAttributes(chunk);
                        if (attributes.ContainsKey("style"))
                        {
                            if (attributes["style"].Contains("color"))
                            {
                                // The value follows "color:", with or without spaces, up to a
                                // semicolon, a space or the end.
                                string color = Regex.Match(attributes["style"], @"color:\s*([^;\s]*)").Result("$1");
                                text += "<color=" + color + ">";
                                // Example: <span style="color:red"><span>x</span></span> records
                                // depth 1. The inner span closes at depth 2 without </color>, and
                                // the outer span emits it. When one style sets both colour and
                                // size, both record the same depth and close together.
                                _parsingColored = _spanCount;
                            }

                            if (attributes["style"].Contains("font-size"))
                            {
                                string fontSize = Regex.Match(attributes["style"], @"font-size:\s*([^;\s]*)").Result("$1");
                                text += "<size=" + FONT_SIZES[fontSize] + ">";
                                _parsingSized = _spanCount;
                            }
                        }
                    }

                    break;
                }
                case HTMLchunkType.CloseTag:
                {
                    // For close tags, </p> and </li> end a line, </a> forgets the link, </strong>
                    // and </em> close their rich-text tags, and closing a list sets the counter
                    // back to -1.
                    if (tag == "p")
                    {
                        text += "\n";
                    }
                    else if (tag == "a")
                    {
                        _linkUrl = String.Empty;
                    }
                    else if (tag == "strong")
                    {
                        text += "</b>";
                    }
                    else if (tag == "em")
                    {
                        text += "</i>";
                    }
                    else if (tag == "ul" || tag == "ol")
                    {
                        _parsingListEntry = -1;
                    }
                    else if (tag == "li")
                    {
                        text += "\n";
                    }
                    else if (tag == "span")
                    {
                        if (_parsingColored == _spanCount)
                        {
                            text += "</color>";
                            _parsingColored = -1;
                        }

                        if (_parsingSized == _spanCount)
                        {
                            text += "</size>";
                            _parsingSized = -1;
                        }

                        _spanCount--;
                    }

                    break;
                }
                case HTMLchunkType.Text:
                {
                    // With whitespace compression on, chunks that hold only whitespace are
                    // dropped, so they add neither blank lines nor list prefixes.
                    if (parser.bCompressWhiteSpaceBeforeTag && chunk.oHTML.Trim().Length == 0)
                    {
                        break;
                    }
                    // Inside a list, each text chunk that is kept gets a prefix: "  3. " for the
                    // third entry of an <ol>, or "  - " in a <ul>. This applies to every kept
                    // chunk within an entry, including text that follows a <strong> in the same
                    // entry.
                    if (_parsingListEntry > 0)
                    {
                        text += "  " + (_parsedListIsNumbered ? _parsingListEntry + ". " : "- ");
                    }
                    
                    text += chunk.oHTML;
                    break;
                }
            }
            return text;
        }

        private static StringDictionary GetAttributes(HTMLchunk chunk)
        {
            var result = new StringDictionary();
            // A tag without attributes returns an empty dictionary, so the callers' ContainsKey
            // checks simply come out false.
            if (chunk.iParams == 0)
                return result;
            
            for (int i = 0; i < chunk.iParams; i++)
            {
                // Add throws ArgumentException when a tag repeats an attribute name, and because
                // StringDictionary keys ignore case, names that differ only in case also count as
                // repeats.
                result.Add(chunk.sParams[i], chunk.sValues[i]);
            }
            return result;
        }
    }
}
