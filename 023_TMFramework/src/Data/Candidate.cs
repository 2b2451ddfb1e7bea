/*
 * Mutable holder of one string index for ICandidate; any int is accepted without checks.
 */
using TMFramework.Contracts;

namespace TMFramework.Data
{
	public class Candidate:ICandidate
	{
		private int strindex;

		public Candidate(int index)
		{
			strindex = index;
		}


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
	}
}
