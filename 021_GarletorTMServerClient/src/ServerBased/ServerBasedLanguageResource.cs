/*
 * Holds a culture, resource type and byte payload as a language resource belonging to a group.
 * Setting Data, directly or through WriteData, at once sends one entity with the current culture,
 * data and type to the group through UpdateLanguageResources. Setting Culture or Type alone
 * changes only the local fields. ResetToDefault asks the group to remove this resource, and
 * ReadData exposes the bytes as a stream.
 */
using System;
using System.Globalization;
using System.IO;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.TMServer.Client.ServerBased
{
    class ServerBasedLanguageResource: ILanguageResource
    {
        #region Fields

        private ILanguageResourceGroup _languageResourceGroup;
        private CultureInfo _culture;
        private byte[] _data;
        private LanguageResourceType _type;

        # endregion

        #region Interface implementation

        public CultureInfo Culture
        {
            get
            {
                return _culture;
            }
            set
            {
                _culture = value;
            }
        }

        public byte[] Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                // Every assignment sends an update, so Culture and Type must be set before Data if
                // they are to reach the group in that same update.
                Update();
            }
        }

        private void Update()
        {
            LanguageResourceEntity languageResource = new LanguageResourceEntity();
            languageResource.Culture = _culture;
            languageResource.Data = _data;
            languageResource.Type = _type;
            _languageResourceGroup.UpdateLanguageResources(new LanguageResourceEntity[] { languageResource });
        }

        public LanguageResourceType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public void ResetToDefault()
        {
            // Removal is left to the group, and this object's fields stay unchanged.
            _languageResourceGroup.RemoveResource(this);
        }

        public Stream ReadData()
        {
            // The stream wraps the current array without copying it.
            Stream stream = new MemoryStream(_data);
            return stream;
        }

        public void WriteData(Stream stream)
        {
            // The caller's position is saved and restored around reading from the start, so all
            // bytes are captured whatever the position was. The stream must support Length and
            // seeking.
            long position = stream.Position;
            byte[] newData = new byte[stream.Length];
            stream.Position = 0;
            // Read is called until the array is full, as a single call may return fewer bytes.
            int offset = 0;
            int read;
            while (offset < newData.Length && (read = stream.Read(newData, offset, newData.Length - offset)) > 0)
            {
                offset += read;
            }
            stream.Position = position;
            // This goes through the property, not the field, so the new bytes are sent to the
            // group.
            Data = newData;
        }
        #endregion

        #region Constructor

        public ServerBasedLanguageResource(ILanguageResourceGroup languageResourceGroup, CultureInfo culture, LanguageResourceType type,
                                            byte[] data, bool isDefault)
        {
            _languageResourceGroup = languageResourceGroup;
            _culture = culture;
            _type = type;
            _data = data;
            IsDefault = isDefault;
        }

        # endregion

        # region Unsupported parameters or methods

        public bool IsDefault { get; private set; }

        #endregion
    }
}
