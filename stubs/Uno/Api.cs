// Stand-in for the office suite's UNO API as its .NET bridge offers it: only the types and members
// that WriterApp (004) and QuasaTia (007) call. The model behind them is in Writer.cs.
using System;
using System.Runtime.InteropServices;
using uno;
using unoidl.com.sun.star.beans;
using unoidl.com.sun.star.lang;
using unoidl.com.sun.star.table;
using unoidl.com.sun.star.uno;
using unoidl.com.sun.star.util;
using unoidl.com.sun.star.container;
using unoidl.com.sun.star.text;

namespace uno
{
	public struct Any
	{
		public Any(object value) : this(value?.GetType(), value) { }
		public Any(Type type, object value) { Type = type; Value = value; }
		public Type Type { get; }
		public object Value { get; }
	}
}

namespace uno.util
{
	public static class Bootstrap
	{
		/// <summary>Fails as the real bootstrap does when it finds no office: UNO_PATH unset or empty.</summary>
		public static XComponentContext bootstrap()
		{
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNO_PATH")))
				throw new SEHException("UNO_PATH is not set");
			return new Stubs.Uno.Office();
		}
	}
}

namespace unoidl.com.sun.star.uno
{
	public interface XComponentContext { XMultiComponentFactory getServiceManager(); }
}

namespace unoidl.com.sun.star.lang
{
	/// <summary>
	/// Empty in this stub; the real interface declares createInstanceWithContext and other methods
	/// for creating services.
	/// </summary>
	public interface XMultiComponentFactory { }
	public interface XMultiServiceFactory { object createInstance(string name); }
	/// <summary>
	/// Only dispose here; the real interface also has addEventListener and removeEventListener.
	/// </summary>
	public interface XComponent { void dispose(); }
	public interface XServiceInfo { bool supportsService(string name); }
}

namespace unoidl.com.sun.star.beans
{
	public class PropertyValue
	{
		public string Name;
		public Any Value;
	}

	public interface XPropertySet
	{
		void setPropertyValue(string name, Any value);
		Any getPropertyValue(string name);
	}
}

namespace unoidl.com.sun.star.awt
{
	public interface XWindow { void setVisible(bool visible); }
}

namespace unoidl.com.sun.star.frame
{
	public interface XComponentLoader { XComponent loadComponentFromURL(string url, string target, int flags, PropertyValue[] args); }
	public interface XStorable { void storeToURL(string url, PropertyValue[] args); }
	public interface XModel { XController getCurrentController(); }
	public interface XController { XFrame getFrame(); }
	public interface XFrame { awt.XWindow getContainerWindow(); }
}

namespace unoidl.com.sun.star.ucb
{
	public interface XFileIdentifierConverter { string getFileURLFromSystemPath(string baseUrl, string systemPath); }
}

namespace unoidl.com.sun.star.util
{
	public interface XSearchDescriptor : XPropertySet { void setSearchString(string text); }
	public interface XReplaceDescriptor : XSearchDescriptor { }
	public interface XReplaceable
	{
		XReplaceDescriptor createReplaceDescriptor();
		XIndexAccess findAll(XSearchDescriptor descriptor);
	}
}

namespace unoidl.com.sun.star.container
{
	public interface XIndexAccess { int getCount(); Any getByIndex(int index); }
	public interface XEnumeration { bool hasMoreElements(); Any nextElement(); }
	public interface XEnumerationAccess { XEnumeration createEnumeration(); }
}

namespace unoidl.com.sun.star.document
{
	public interface XDocumentInsertable { void insertDocumentFromURL(string url, PropertyValue[] args); }
}

namespace unoidl.com.sun.star.table
{
	/// <summary>
	/// Empty in this stub; the real XCell has getValue, setValue, getFormula, setFormula, getType
	/// and getError.
	/// </summary>
	public interface XCell { }
	public interface XTableRows { void insertByIndex(int index, int count); }
}

namespace unoidl.com.sun.star.text
{
	public sealed class ControlCharacter
	{
		public const short PARAGRAPH_BREAK = 0;
	}

	public interface XTextRange
	{
		XText getText();
		string getString();
		void setString(string text);
	}

	public interface XText : XTextRange
	{
		XTextCursor createTextCursor();
		XTextCursor createTextCursorByRange(XTextRange range);
		void insertTextContent(XTextRange range, XTextContent content, bool absorb);
		void insertControlCharacter(XTextRange range, short character, bool absorb);
	}

	public interface XTextCursor : XTextRange
	{
		bool goRight(short count, bool expand);
		void gotoEnd(bool expand);
	}

	public interface XTextContent { }
	public interface XTextDocument : frame.XModel { XText getText(); }

	public interface XTextTable : XTextContent
	{
		string[] getCellNames();
		XCell getCellByName(string name);
		XTableRows getRows();
	}
}
