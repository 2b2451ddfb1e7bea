using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using log4net;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Client;

namespace Garletor.Enterprise.Providers
{
  internal class CredentialProvider : ICredentialProvider
  {
    private readonly ILog _log = LogManager.GetLogger( typeof( ICredentialProvider ) );
    private Dictionary<string, Credential> _credentials;
    private static byte[] _tripleDesKey = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
    private static byte[] _tripleDesIV = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
    // Marks a password protected for the current user; passwords without it are of older files (TripleDES, fixed key).
    private const string _userProtectedPrefix = "user:";

    public CredentialProvider()
    {
      _credentials = new Dictionary<string, Credential>();
    }

    /// <summary>
    /// Loads the configured credentials from the specified file.
    /// After calling this method the AddCredential method has no effect.
    /// Load(null) causes the provider not to use any configured credentials.
    /// </summary>
    public void Load( string filePath )
    {
      _credentials = new Dictionary<string, Credential>();

      if( File.Exists( filePath ) )
      {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;

        try
        {
          doc.Load( filePath );
        }
        catch(Exception e)
        {
          _log.ErrorFormat(CultureInfo.CurrentCulture, Garletor.Enterprise.Providers.Resources.CredentialProvider_FailedToLoad, e.Message );
          return;
        }

        XmlNodeList credentialNodes = doc.SelectNodes( "/CredentialProvider/Credential" );
        foreach( XmlElement credentialElement in credentialNodes )
        {
          string key = credentialElement.GetAttribute( "key" );
          XmlElement authenticationModeElement = ( XmlElement )credentialElement.SelectSingleNode( "AuthenticationMode" );
          XmlElement usernameElement = ( XmlElement )credentialElement.SelectSingleNode( "Username" );
          XmlElement passwordElement = ( XmlElement )credentialElement.SelectSingleNode( "Password" );

          if( key != null && key.Length > 0 && authenticationModeElement != null )
          {
            Credential credential = new Credential();
            credential.AllowPersisting = true;
            try
            {
              credential.AuthenticationMode = ( AuthenticationMode )Enum.Parse( typeof( AuthenticationMode ), authenticationModeElement.InnerText );
            }
            catch
            {
              _log.Error( Garletor.Enterprise.Providers.Resources.CredentialProvider_FailedToLoad_InvalidAuthenticationMode );
              break;
            }

            if( credential.AuthenticationMode != AuthenticationMode.Integrated )
            {
              if( usernameElement == null )
              {
                _log.Error( Garletor.Enterprise.Providers.Resources.CredentialProvider_FailedToLoad_MissingUserName );
                break;
              }

              if( usernameElement.InnerText.Length == 0 )
              {
                _log.Error( Garletor.Enterprise.Providers.Resources.CredentialProvider_FailedToLoad_EmptyUserName );
                break;
              }

              if( passwordElement == null )
              {
                _log.Error( Garletor.Enterprise.Providers.Resources.CredentialProvider_FailedToLoad_MissingPassword );
                break;
              }
              credential.Username = usernameElement.InnerText;
              string encryptedBase64Password = passwordElement.InnerText;
              try
              {
                credential.Password = DecryptPassword( encryptedBase64Password );
              }
              catch( Exception ex )
              {
                _log.Error( string.Format( CultureInfo.CurrentCulture, Garletor.Enterprise.Providers.Resources.CredentialProvider_FailedToLoad_FailedToDecryptPassword, ex.Message) );
                break;
              }
            }

            _credentials[key] = credential;
          }
        }
      }
    }

    /// <summary>
    /// Saves the configured credentials to the specified file.
    /// </summary>
    public void Save( string filePath )
    {
      //Create folder if it shouldn't exist
      Directory.CreateDirectory( Path.GetDirectoryName( filePath ) );

      using( XmlTextWriter writer = new XmlTextWriter( File.Create( filePath ), UTF8Encoding.UTF8 ) )
      {
        writer.Formatting = Formatting.Indented;
        writer.WriteStartDocument();
        writer.WriteStartElement( "CredentialProvider" );

        foreach( string key in _credentials.Keys )
        {
          Credential credential = _credentials[key];
          if( credential.AllowPersisting )
          {
            writer.WriteStartElement( "Credential" );
            writer.WriteAttributeString( "key", key );
            writer.WriteElementString( "AuthenticationMode", credential.AuthenticationMode.ToString() );
            // no need to save user info when integrated authentication is being used.
            if( credential.AuthenticationMode != AuthenticationMode.Integrated )
            {
              writer.WriteElementString( "Username", credential.Username );
              writer.WriteElementString( "Password", EncryptPassword( credential.Password ) );
            }
            writer.WriteEndElement();
          }
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }

    #region Encryption and Decryption

    /// <summary>
    /// Encrypts the given password for the current user (the data protection API), so that
    /// only the same user account can decrypt it.
    /// </summary>
    /// <param name="password">The password to encrypt</param>
    /// <returns>A string that encodes the password in BASE64 encoding, after the "user:" prefix.</returns>
    private static string EncryptPassword( string password )
    {
      byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes( password );
      return _userProtectedPrefix + Convert.ToBase64String( ProtectedData.Protect( passwordBytes, null, DataProtectionScope.CurrentUser ) );
    }

    /// <summary>
    /// Decrypts the given BASE64 encoded password: one with the "user:" prefix for the current
    /// user, one without (of older files) with the TripleDES algorithm using a fixed key.
    /// </summary>
    /// <param name="base64EncryptedPassword">The password, encrypted and encoded with BASE64 encoding</param>
    /// <returns>The decrypted password.</returns>
    private static string DecryptPassword( string base64EncryptedPassword )
    {
      if( base64EncryptedPassword.StartsWith( _userProtectedPrefix, StringComparison.Ordinal ) )
      {
        byte[] protectedPassword = Convert.FromBase64String( base64EncryptedPassword.Substring( _userProtectedPrefix.Length ) );
        return Encoding.UTF8.GetString( ProtectedData.Unprotect( protectedPassword, null, DataProtectionScope.CurrentUser ) );
      }

      byte[] encryptedPassword = Convert.FromBase64String( base64EncryptedPassword );
      TripleDES tripleDes = TripleDES.Create();
      ICryptoTransform decryptor = tripleDes.CreateDecryptor( _tripleDesKey, _tripleDesIV );
      MemoryStream memoryStream = new MemoryStream( encryptedPassword );
      CryptoStream cryptoStream = new CryptoStream( memoryStream, decryptor, CryptoStreamMode.Read );
      byte[] buffer = new byte[4];
      int count;
      MemoryStream decryptedMemoryStream = new MemoryStream();
      while( ( count = cryptoStream.Read( buffer, 0, buffer.Length ) ) > 0 )
      {
        decryptedMemoryStream.Write( buffer, 0, count );
      }
      cryptoStream.Close();

      return Encoding.UTF8.GetString( decryptedMemoryStream.ToArray() );
    }

    #endregion

    /// <summary>
    /// Gets a credential for the given server. If no appropriate credential
    /// could be found, a request is sent out with  the CredentialRequested
    /// event.
    /// </summary>
    /// <param name="server">The server to get the credentials for.</param>
    /// <returns>The credentials for the specified server.</returns>
    public Credential GetCredential( IAbstractServerConnection server )
    {
      Credential credential = GetCachedCredential( server.DefaultServerConnectionProfile );
      if( credential == null ||
          ( !credential.AllowPersisting && credential.AuthenticationMode == AuthenticationMode.Windows && credential.Password == null ) )
      {
        // No credentials found, fire event if there are any listeners...
        if( CredentialRequested != null )
        {
          CredentialEventArgs args = new CredentialEventArgs( server );
          // assume the server only supports Windows authentication
          args.SupportedAuthenticationModes = AuthenticationMode.Windows;

          // try to find out if the server supports self-registration
          IServerConnection connection = server as IServerConnection;

          if( connection != null )
          {
            bool selfreg = false;

            try
            {
              selfreg = connection.SupportsSelfRegistration;
            }
            catch( Exception )
            {
              // ignore exception if we already tried 2008 and 2009 server
              if( server.ServerConnectionProfiles.Count <= 1 )
              {
                throw;
              }
            }

            args.SupportedAuthenticationModes = selfreg ? AuthenticationMode.SelfRegistration : AuthenticationMode.Windows;
          }

          CredentialRequested( this, args );
          credential = args.Credential;

          if( credential != null && ( credential.AuthenticationMode & args.SupportedAuthenticationModes ) == 0 )
          {
            throw new NotSupportedException( "The specified authentication mode is not supported: " + credential.AuthenticationMode );
          }

          if( credential != null && credential.AuthenticationMode == AuthenticationMode.SelfRegistration )
          {
            // get groups
            GroupToken[] groups = connection.GetSelfRegistrationGroups();

            // create user
            User newUser = new User();
            newUser.Name = credential.Username;
            newUser.Username = credential.Username;
            string selfRegistrationPassword = CreateRandomPassword();
            newUser.SetPassword( selfRegistrationPassword );

            try
            {
              connection.RegisterUser( newUser, groups[0] );
            }
            catch
            {
              // user already exists, do nothing and default to standard windows authentication next
              // any username/ password combination by the user will be disregarded
            }

            // this credentials will be disregarded by the login mechanism later, but need to be set nevertheless
            credential.Password = selfRegistrationPassword;
          }

          if( credential != null )
          {
            AddCredential( server.DefaultServerConnectionProfile, credential );
          }
        }
      }

      // If no (new) credential could be found ...
      if( credential == null )
      {
        throw new LogOnCancelledException();
      }

      return credential;
    }

    /// <summary>
    /// Resets the credential for the given server. The cached credential is
    /// removed from the credential provider.
    /// </summary>
    /// <param name="server">The server to reset the credentials for.</param>
    public void ResetCredential( IAbstractServerConnection server )
    {
      string key = CreateKey( server.DefaultServerConnectionProfile );
      _credentials.Remove( key );
    }

    /// <summary>
    /// Gets the cached credential for the given server. If the server
    /// is not found in the internal cache null is retured.
    /// </summary>
    /// <param name="server"></param>
    /// <param name="port"></param>
    /// <param name="serverConnectionType"></param>
    /// <returns>The cached credential.</returns>
    public Credential GetCachedCredential( string server, int port, ServerConnectionType serverConnectionType )
    {
      string key = CreateKey( server, port, serverConnectionType );
      return ( _credentials.ContainsKey( key ) ) ? _credentials[key] : null;
    }

    /// <summary>
    /// Gets the cached credential for the given server. If the server
    /// is not found in the internal cache null is retured.
    /// </summary>
    /// <param name="serverConnectionProfile"></param>
    /// <returns>The cached credential.</returns>
    public Credential GetCachedCredential( IServerConnectionProfile serverConnectionProfile )
    {
      return GetCachedCredential( serverConnectionProfile.Server, serverConnectionProfile.Port, serverConnectionProfile.ServerConnectionType );
    }

    /// <summary>
    /// Stores/caches the given credential for the specified server.
    /// </summary>
    /// <param name="serverConnectionProfile">The server for which to store this credential.</param>
    /// <param name="credential">The credential to be stored.</param>
    public void AddCredential( IServerConnectionProfile serverConnectionProfile, Credential credential )
    {
      string key = CreateKey( serverConnectionProfile );
      if( _credentials.ContainsKey( key ) )
      {
        return;
      }

      _credentials.Add( key, credential );
    }

    /// <summary>
    /// Removes all stored/cached credentials stored before.
    /// </summary>
    public void Clear()
    {
      _credentials.Clear();
    }

    /// <summary>
    /// Uses the credential for the server to log on.
    /// </summary>
    /// <param name="serverConnection"></param>
    public void LogOn( IAbstractServerConnection serverConnection )
    {
      try
      {
        Credential credential = GetCredential( serverConnection );
        serverConnection.LogOn( credential.Username, credential.Password );
      }
      catch( LogOnCancelledException )
      {
        throw;
      }
      catch( Exception )
      {
        ResetCredential( serverConnection );
        throw;
      }
    }

    private static string CreateRandomPassword()
    {
      byte[] bytes = new byte[24];
      new RNGCryptoServiceProvider().GetBytes( bytes );
      return Convert.ToBase64String( bytes );
    }

    private static string CreateKey( IServerConnectionProfile serverConnectionProfile )
    {
      return CreateKey( serverConnectionProfile.Server, serverConnectionProfile.Port, serverConnectionProfile.ServerConnectionType );
    }

    private static string CreateKey( string server, int port, ServerConnectionType serverConnectionType )
    {
      string key = server.ToLower( CultureInfo.InvariantCulture ) + ":" + port.ToString( CultureInfo.InvariantCulture ) + "_" + serverConnectionType;
      return key;
    }

    /// <summary>
    /// Occurs when credentials are needed to connect to a server.
    /// </summary>
    public event EventHandler<CredentialEventArgs> CredentialRequested;
  }
}
