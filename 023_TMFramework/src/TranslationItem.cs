using System.Collections.Generic;

namespace TMFramework
{
	/// <summary>
	/// One item of a glossary file: its key, its category and one string per language.
	/// </summary>
	public class TranslationItem
	{
		private string key;
		private string category;
		private List<string> strings = new List<string>();

		public TranslationItem()
		{
		}

		public TranslationItem(string key)
		{
			this.key = key;
		}

		public string Key
		{
			get { return key; }
		}

		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		public List<string> Strings
		{
			get { return strings; }
		}

		public void AddString(string str)
		{
			strings.Add(str);
		}
	}
}
