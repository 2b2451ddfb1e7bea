using System;
using System.IO;
using System.Xml;
using DrameLio.Contracts;

namespace DrameLio.Data
{
	/// <summary>
	/// Add-in setup contains DrameLio language pairs, options.
	/// </summary>
	public class AddinSetup : IAddinSetup, ICloneable
	{
		#region Methods

		/// <summary>
		/// Define '==' operator
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator ==(AddinSetup a, AddinSetup b)
		{
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }
 
            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
 
            // Pairs are compared by position, so two setups holding the same pairs in a different
            // order are not equal.
            if (a.GetLanguagePairCount() != b.GetLanguagePairCount())
            {
                return false;
            }

            for (int i = 0; i < a.GetLanguagePairCount(); i++)
            {
                // The casts let each pair be compared with the == operator of SetupLanguagePair.
                SetupLanguagePair pair1 = a.GetLanguagePair(i) as SetupLanguagePair;
                SetupLanguagePair pair2 = b.GetLanguagePair(i) as SetupLanguagePair;

                if (pair1 != pair2)
                {
                    return false;
                }
            }

            SetupOptions option1 = a.Options as SetupOptions;
            SetupOptions option2 = b.Options as SetupOptions;

            // Options are compared last, with the == operator of SetupOptions.
            return option1 == option2;
		}

		/// <summary>
		/// Define '!=' operator
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator !=(AddinSetup a, AddinSetup b)
		{
			return !(a == b);
		}
		#endregion
		#region Override

		/// <summary>
		/// Override Equals method
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }
 
            // If parameter cannot be cast to Addin Setup return false.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            // The exact-type check above means an instance of a derived class never equals an
            // AddinSetup; the rest follows the same rules as the == operator.
            AddinSetup addinSetup = obj as AddinSetup;

            if ((System.Object)addinSetup == null)
            {
                return false;
            }

            if (this.GetLanguagePairCount() != addinSetup.GetLanguagePairCount())
            {
                return false;
            }

            for (int i = 0; i < this.GetLanguagePairCount(); i++)
            {
                SetupLanguagePair pair1 = this.GetLanguagePair(i) as SetupLanguagePair;
                SetupLanguagePair pair2 = addinSetup.GetLanguagePair(i) as SetupLanguagePair;

                if (pair1 != pair2)
                {
                    return false;
                }
            }

            SetupOptions option1 = this.Options as SetupOptions;
            SetupOptions option2 = addinSetup.Options as SetupOptions;

            return option1 == option2;
		}
		#endregion
		#region IAddinSetup Members

		/// <summary>
		/// Construction
		/// </summary>
		public AddinSetup()
		{
			Options = new SetupOptions();
			_languagePairs = new SetupLanguagePairs();
		}
		//**************************************
		const int CURRENT_FILE_VERSION = 83;
		/// <summary>
		/// Set from the root element's version attribute on load; becomes 0 when that attribute is
		/// absent, since Convert.ToInt32 turns a null string into 0.
		/// </summary>
		int _readFileVersion;
		//**************************************
		/// <summary>
		/// Class SetupOptions is used to hold the GARLETOR transcation options.
		/// </summary>
		public ISetupOptions Options { get; set; }
		/// <summary>
		/// Clear all language pairs
		/// </summary>
		public void ClearSettings()
		{
			// Only the language pairs are cleared; Options keep their current values.
			_languagePairs.ClearLanguagePairs();
		}
		/// <summary>
		/// Get the number of language pairs
		/// </summary>
		/// <returns>Number of language pairs</returns>
		public int GetLanguagePairCount()
		{
			return _languagePairs.GetLanguagePairCount();
		}
		/// <summary>
		/// Get the number of all translation memories in all language pairs.
		/// </summary>
		/// <returns></returns>
		public int GetTranslationMemoryCount()
		{
			return _languagePairs.GetTranslationMemoryCount();
		}
		/// <summary>
		/// Wether indicated language pair exists.
		/// </summary>
		/// <param name="languageDirection"></param>
		/// <returns></returns>
		public bool IsLanguagePairExist(string languageDirection)
		{
			return _languagePairs.IsLanguagePairExist(languageDirection);
		}
		/// <summary>
		/// Get the index of the language pair
		/// </summary>
		/// <param name="languageDirection"></param>
		/// <returns>Index of language pair</returns>
		public int GetLanguagePairIndex(string languageDirection)
		{
			return _languagePairs.GetLanguagePairIndex(languageDirection);
		}
		/// <summary>
		/// Get the language pair with index
		/// </summary>
		/// <param name="index"></param>
		/// <returns>ISetupLanguagePair object</returns>
		public ISetupLanguagePair GetLanguagePair(int index)
		{
			return _languagePairs.GetLanguagePair(index);
		}
		/// <summary>
		/// Get the language pair with language direction
		/// </summary>
		/// <param name="languageDirection"></param>
		/// <returns>ISetupLanguagePair object</returns>
		public ISetupLanguagePair GetLanguagePair(string languageDirection)
		{
			return _languagePairs.GetLanguagePair(languageDirection);
		}
		/// <summary>
		/// Add a new language pair
		/// </summary>
		/// <param name="languagePair"></param>
		/// <returns></returns>
		public bool AddLangaugePair(ISetupLanguagePair languagePair)
		{
			return _languagePairs.AddLangaugePair(languagePair);
		}
		/// <summary>
		/// Remove a specified language pair
		/// </summary>
		/// <param name="languageDirection"></param>
		/// <returns></returns>
		public bool RemoveLanguagePair(string languageDirection)
		{
			return _languagePairs.RemoveLanguagePair(languageDirection);
		}
		/// <summary>
		/// Get the translation memory with index
		/// </summary>
		/// <param name="index"></param>
		/// <returns>ISetupTranslationMemory object</returns>
		public ISetupTranslationMemory GetTranslationMemory(int index)
		{
			return _languagePairs.GetTranslationMemory(index);
		}
		/// <summary>
		/// Get the translation memory with identification
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public ISetupTranslationMemory GetTranslationMemory(string id)
		{
			return _languagePairs.GetTranslationMemory(id);
		}
		/// <summary>
		/// Load the setting file
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public bool Load(string filePath)
		{
			bool rst = true;
            XmlTextReader reader = null;
            // A missing file counts as success and leaves the current settings untouched.
            if (!File.Exists(filePath))
            {
                return rst;
            }
            // Pairs are cleared only once the file is known to exist, so a load replaces the pairs
            // rather than adding to them.
            ClearSettings();
			try
			{
				reader = new XmlTextReader(filePath);
				// DTDs are refused and no external resources are resolved while reading the file.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				reader.XmlResolver = null;
				while (reader.Read())
				{
					XmlNodeType nType = reader.NodeType;
					if (nType == XmlNodeType.Element)
					{
						// Each section loader gets the same reader positioned on its element;
						// unknown elements are skipped.
						switch (reader.Name)
						{
							case "DrarovexStudioConfig":
								_readFileVersion = Convert.ToInt32(reader.GetAttribute("version"));
								break;
							case "LanguagePairs":
								_languagePairs.Load(reader);
								break;
							case "SetupOptions":
								Options.Load(reader);
								break;
							default:
								break;
						}
					}
					// Reading stops at the root's end tag, so anything after it in the file is
					// ignored.
					if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("DrarovexStudioConfig"))
						break;
				}

            }
            catch (System.Xml.XmlException)
            {
                // Only XML errors give false; settings read before the error remain in place.
                rst = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

			return rst;
		}

		/// <summary>
		/// Save add-in setting;
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public bool Save(string filePath)
		{
			bool rst = true;
			XmlTextWriter writer = null;
			// Writing goes to a temporary file first, so the target file is replaced only after
			// the whole document was written.
			string tmpPath = Path.GetTempFileName();
			try
			{
				writer = new XmlTextWriter(tmpPath, null);
				writer.Formatting = Formatting.Indented;
				// Root element
				writer.WriteStartElement("DrarovexStudioConfig");
				writer.WriteAttributeString("version", CURRENT_FILE_VERSION.ToString());
				// Second level elements
				Options.Save(writer);
				// Options are written before the language pairs; Load matches elements by name, so
				// it does not depend on this order.
				_languagePairs.Save(writer);
				// End DrarovexStudioConfig
				writer.WriteEndElement();
				writer.Flush();
			}
			catch (Exception)
			{
				rst = false;
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
				if (rst)
				{
					try
					{
						// Overwrites an existing file; a failed copy also gives false.
						System.IO.File.Copy(tmpPath, filePath, true);
					}
					catch (Exception)
					{
						rst = false;
					}
				}
				// The temporary file is removed whether or not the write or the copy succeeded.
				System.IO.File.Delete(tmpPath);
			}
			return rst;
		}
		/// <summary>
		/// Save add-in setting;
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="options"></param>
		/// <returns></returns>
		public bool Save(string filePath, int options)
		{
			// options is a bit mask of SaveType flags; only the selected sections are written, so
			// the file may hold just one section under the root.
			bool rst = true;
			XmlTextWriter writer = null;
			string tmpPath = Path.GetTempFileName();
			try
			{
				writer = new XmlTextWriter(tmpPath, null);
				writer.Formatting = Formatting.Indented;
				// Root element
				writer.WriteStartElement("DrarovexStudioConfig");
				writer.WriteAttributeString("version", CURRENT_FILE_VERSION.ToString().ToString());
				// Second level elements

				if ((options & (int)SaveType.LanguagePairInfo) != 0)
				{
					// Here language pairs come before options, the reverse of the other Save.
					_languagePairs.Save(writer);
				}
				if ((options & (int)SaveType.SetupOptions) != 0)
				{
					Options.Save(writer);
				}
				// End DrarovexStudioConfig
				writer.WriteEndElement();
				writer.Flush();
			}
			catch (Exception)
			{
				rst = false;
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
				if (rst)
				{
					try
					{
						System.IO.File.Copy(tmpPath, filePath, true);
					}
					catch (Exception)
					{
						rst = false;
					}
				}
				System.IO.File.Delete(tmpPath);
			}
			return rst;
		}
		/// <summary>
		/// Clone;
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Options and each pair are cloned, and pairs are added in the same order, so the copy
			// compares equal by position.
			IAddinSetup newSetup = new AddinSetup();
			newSetup.Options = (ISetupOptions)Options.Clone();
			for (int i = 0; i < GetLanguagePairCount(); i++)
			{
				ISetupLanguagePair pair = GetLanguagePair(i);
				newSetup.AddLangaugePair((ISetupLanguagePair)pair.Clone());
			}
			return newSetup;
		}
		#endregion
		#region Private Members

		/// <summary>
		/// Holds setup language pairs
		/// </summary>
		ISetupLanguagePairs _languagePairs;
		#endregion
	}
}
