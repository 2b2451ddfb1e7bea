/*
 * Plain mutable holder for ITMCandidate that pairs a string index and a match rate with source and
 * target strings; setters store values unchecked, and unset fields stay zero or null.
 */
using TMFramework.Contracts;

namespace TMFramework.Data
{
	public class TMCandidate:ITMCandidate
	{
		private int strindex;
		private int match;
		private string srcstring;
		private string trgstring;

		public int StringIndex
		{
			get
			{
				return strindex;
			}
			set
			{
				strindex = value;
			}
		}

		public string SrcString
		{
			get
			{
				return srcstring;
			}
			set
			{
				srcstring = value;
			}
		}

		public string TrgString
		{
			get
			{
				return trgstring;
			}
			set
			{
				trgstring = value;
			}
		}

		public int MatchRate
		{
			get
			{
				return match;
			}
			set
			{
				match = value;
			}
		}
	}
}
