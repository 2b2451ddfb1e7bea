/*
 * Tests of CredentialProvider's cache and its file store. Credentials are added per server profile
 * and saved to an XML file in a new temporary folder. A second provider then loads the file and
 * looks credentials up by profile or by host, port and connection type. The tests check that only
 * persistable credentials are written, that passwords never appear as plain text, and that a
 * password in the older stored form loads and is written back in another form. They also check
 * that loading stops at the first credential that fails to read.
 */
using System;
using System.IO;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Providers;
using Xunit;

namespace GarletorEnterpriseProviders.Tests
{
    public class CredentialTests
    {
        /// <summary>
        /// Profile One uses host "Host1", while the lookups and the older file's key use "host1",
        /// so the tests show that host names match without regard to case.
        /// </summary>
        private static readonly IServerConnectionProfile One = new ServerConnectionProfile("one", "Host1", 8808, false, ServerConnectionType.Tcp);
        private static readonly IServerConnectionProfile Two = new ServerConnectionProfile("two", "host2", 8808, false, ServerConnectionType.Tcp);
        private static readonly IServerConnectionProfile Three = new ServerConnectionProfile("three", "host3", 8808, false, ServerConnectionType.Tcp);

        private static string TempFile()
        {
            // The folder named by a fresh Guid does not exist yet; the first test never creates
            // it, so Save must create it.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "credentials.xml");
        }

        [Fact]
        public void SavedCredentialsAreLoadedBackWithTheirPasswordsEncryptedInTheFile()
        {
            var provider = new CredentialProvider();
            provider.AddCredential(One, new Credential { AllowPersisting = true, AuthenticationMode = AuthenticationMode.Windows, Username = "ann", Password = "s3cret" });
            provider.AddCredential(Two, new Credential { AllowPersisting = true, AuthenticationMode = AuthenticationMode.Integrated, Username = "bob", Password = "x" });
            // This credential is not persistable, so it is not saved and a lookup after Load gives
            // null.
            provider.AddCredential(Three, new Credential { AllowPersisting = false, AuthenticationMode = AuthenticationMode.Windows, Username = "cy", Password = "y" });
            string path = TempFile();
            provider.Save(path);

            var loaded = new CredentialProvider();
            loaded.Load(path);
            // The file is read before its folder is deleted, so the text can be searched for the
            // plain password.
            string text = File.ReadAllText(path);
            Directory.Delete(Path.GetDirectoryName(path), true);

            Credential ann = loaded.GetCachedCredential("host1", 8808, ServerConnectionType.Tcp);
            Assert.Equal("ann", ann.Username);
            Assert.Equal("s3cret", ann.Password);
            Assert.DoesNotContain("s3cret", text);
            // Integrated credentials keep no user name or password.
            Credential bob = loaded.GetCachedCredential(Two);
            Assert.Equal(AuthenticationMode.Integrated, bob.AuthenticationMode);
            Assert.Null(bob.Username);
            Assert.Null(loaded.GetCachedCredential(Three));
        }

        [Fact]
        public void CredentialsOfAnOlderFileLoadAndAreSavedProtectedForTheUser()
        {
            string path = TempFile();
            // File.WriteAllText does not create folders, so this test makes the Guid folder
            // itself.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // "s3cret" as older files hold it
            File.WriteAllText(path, "<CredentialProvider><Credential key=\"host1:8808_Tcp\"><AuthenticationMode>Windows</AuthenticationMode>" +
                "<Username>ann</Username><Password>fGfKWzVviis=</Password></Credential></CredentialProvider>");

            var loaded = new CredentialProvider();
            loaded.Load(path);
            // Saving over the same file means the second provider reads only the rewritten form.
            loaded.Save(path);
            var reloaded = new CredentialProvider();
            reloaded.Load(path);
            string text = File.ReadAllText(path);
            Directory.Delete(Path.GetDirectoryName(path), true);

            Assert.Equal("s3cret", loaded.GetCachedCredential(One).Password);
            Assert.Equal("s3cret", reloaded.GetCachedCredential(One).Password);
            // The older stored value no longer appears in the file, though both providers still
            // return the same password.
            Assert.DoesNotContain("fGfKWzVviis=", text);
        }

        [Fact]
        public void LoadingStopsAtABadCredential()
        {
            string path = TempFile();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The middle Windows credential has no Password element, and it is the one that fails
            // to read.
            File.WriteAllText(path,
                "<CredentialProvider>" +
                "<Credential key=\"a:1_Tcp\"><AuthenticationMode>Integrated</AuthenticationMode></Credential>" +
                "<Credential key=\"b:1_Tcp\"><AuthenticationMode>Windows</AuthenticationMode><Username>bob</Username></Credential>" +
                "<Credential key=\"c:1_Tcp\"><AuthenticationMode>Integrated</AuthenticationMode></Credential>" +
                "</CredentialProvider>");

            var loaded = new CredentialProvider();
            loaded.Load(path);
            Directory.Delete(Path.GetDirectoryName(path), true);

            // The first credential loads, but loading stops at the second one instead of skipping
            // it, so the third is lost as well.
            Assert.NotNull(loaded.GetCachedCredential("a", 1, ServerConnectionType.Tcp));
            Assert.Null(loaded.GetCachedCredential("b", 1, ServerConnectionType.Tcp));
            Assert.Null(loaded.GetCachedCredential("c", 1, ServerConnectionType.Tcp));
        }
    }
}
