/*
 * Immutable record of one byte-pair rule: Substitution is the single byte standing for the pair A
 * followed by B.
 */
namespace TMFramework.Compression
{
	internal class BPERule
	{
		private byte _substitution;
		private byte _a;
		private byte _b;

		public byte Substitution
		{
			get { return this._substitution; }
		}

		public byte A
		{
			get { return this._a; }
		}

		public byte B
		{
			get { return this._b; }
		}

		public BPERule(byte substitution, byte a, byte b)
		{
			this._substitution = substitution;
			this._a = a;
			this._b = b;
		}
	}
}
