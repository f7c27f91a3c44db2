using System;
using Mono.Xml;

namespace Mono.Xml {
	internal class SmallXmlParserException : SystemException {

		// There is XmlException as a parse error with position in System.Xml, but
		// SmallXmlParser knows nothing about such API. So define one.
		private int line;
		private int column;

		/// <summary>
		/// The position is appended to the message, e.g. "Bad tag" at line 3, column 5 becomes "Bad
		/// tag. At (3,5)".
		/// </summary>
		public SmallXmlParserException (string msg, int line, int column)
			: base (String.Format ("{0}. At ({1},{2})", msg, line, column))
		{
			this.line = line;
			this.column = column;
		}

		public int Line {
			get { return line; }
		}
		public int Column {
			get { return column; }
		}
	}
}
