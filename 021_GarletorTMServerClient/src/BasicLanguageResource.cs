/*
 * Holds a language resource as a culture, a resource type and a raw byte array, set either from
 * explicit values or from a LanguageResourceEntity. Only Data can be replaced after construction;
 * Culture and Type keep the values given to the constructor.
 */
using System;
using System.Globalization;
using System.IO;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.Core.Resources;
using BelroTec.Globalization;


namespace Garletor.TMServer.Client
{
	public class BasicLanguageResource : ILanguageResource
	{
		private CultureInfo _culture;
		private byte[] _data;
		private LanguageResourceType _type;
		
		public CultureInfo Culture
		{
			get { return this._culture; }
		}

		public byte[] Data
		{
			get { return this._data;}
			set { this._data = value; }
		}

		public LanguageResourceType Type
		{
			get { return this._type; }
		}

		public bool IsDefault { get { throw new NotImplementedException(); } }

		public Stream ReadData()
		{
			throw new NotImplementedException();
		}

		public void ResetToDefault()
		{
			throw new NotImplementedException();
		}

		public void WriteData(Stream stream)
		{
			throw new NotImplementedException();
		}

		public BasicLanguageResource(CultureInfo culture, byte[] data, LanguageResourceType type)
		{
			this._culture = culture;
			this._type = type;
			this._data = data;
		}

		/// <summary>
		/// Reads the entity's Culture, Type and Data once, at construction time.
		/// </summary>
		public BasicLanguageResource(LanguageResourceEntity entity)
		{
			this._culture = entity.Culture;
			this._type = entity.Type;
			this._data = entity.Data;
		}
	}
}
