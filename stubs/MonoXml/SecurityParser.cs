// Stand-in for Mono.Xml (Mono's small XML reader): SecurityParser, XML text to a System.Security.SecurityElement tree.
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        SecurityElement root;

        /// <summary>Parses the document; the DOCTYPE is skipped and whitespace-only text ignored.</summary>
        public void LoadXml(string xml)
        {
            root = null;
            var stack = new Stack<SecurityElement>();
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, IgnoreComments = true };
            using (var reader = XmlReader.Create(new StringReader(xml), settings))
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            var element = new SecurityElement(reader.Name);
                            bool empty = reader.IsEmptyElement;
                            while (reader.MoveToNextAttribute())
                            {
                                element.AddAttribute(reader.Name, SecurityElement.Escape(reader.Value));
                            }
                            if (stack.Count > 0)
                            {
                                stack.Peek().AddChild(element);
                            }
                            else
                            {
                                root = element;
                            }
                            if (!empty)
                            {
                                stack.Push(element);
                            }
                            break;
                        case XmlNodeType.EndElement:
                            stack.Pop();
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                            var current = stack.Peek();
                            current.Text = (current.Text == null ? "" : SecurityElement.Escape(current.Text)) + SecurityElement.Escape(reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>The document's root element.</summary>
        public SecurityElement ToXml()
        {
            return root;
        }
    }
}
