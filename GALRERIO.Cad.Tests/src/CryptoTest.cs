/*
 * Checks Crypto's string encryption both in its static form, which takes the password on each
 * call, and in its instance form, which takes it in the constructor. Each test encrypts a fixed
 * message, requires the result to differ from it, and decrypts it back; one test requires
 * decryption with a different password to throw.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using GALRERIO.Cad.Utils;

namespace GALRERIO.Cad.Tests
{

    [TestClass]
    public class CryptoTest
    {
        #region Additional test attributes

        public TestContext TestContext { get; set; }

        #endregion

        [TestMethod]
        [TestCategory("Utils")]
        public void EncryptStringTest()
        {
            var orginalString = "my message";
            var password = string.Empty;
            // Even with an empty password the output must differ from the input and decrypt back
            // to it.
            string encryptedString = Crypto.EncryptString(orginalString, password);
            Assert.AreNotEqual(orginalString, encryptedString);
            encryptedString = Crypto.DecryptString(encryptedString, password);
            Assert.AreEqual(orginalString, encryptedString);
        }

        [TestMethod]
        [TestCategory("Utils")]
        public void DecryptStringTest()
        {
            var orginalString = "my message";
            var password = "SecreT";
            string encryptedString = Crypto.EncryptString(orginalString, password);
            Assert.AreNotEqual(orginalString, encryptedString);
            encryptedString = Crypto.DecryptString(encryptedString, password);
            Assert.AreEqual(orginalString, encryptedString);
        }

        [TestMethod]
        [TestCategory("Utils")]
        public void FailedDecryptStringTest()
        {
            var orginalString = "my message";
            var password = "SecreT";
            string encryptedString;
            var fResult = false;

            // Decrypting with a different password must throw; when it does, encryptedString keeps
            // the ciphertext, so the final inequality also holds. If decryption returns a string
            // instead, fResult stays false and the test fails.
            encryptedString = Crypto.EncryptString(orginalString, password);
            try
            {
                encryptedString = Crypto.DecryptString(encryptedString, "Wrong");
            }
            catch (Exception)
            {
                fResult = true;
            }
            Assert.IsTrue(fResult);
            Assert.AreNotEqual(orginalString, encryptedString);
        }

        [TestMethod]
        [TestCategory("Utils")]
        public void CryptoConstructorTest()
        {
            string orginalString = "The quick brown fox jumps over the lazy dog";
            string encryptedString;
            // An instance built with an empty password must round-trip the message just like one
            // built with a non-empty password.
            Crypto target = new Crypto("");
            Assert.IsNotNull(target);
            Assert.AreEqual(orginalString, target.DecryptString(target.EncryptString(orginalString)));
            target = new Crypto("PietjePuk");
            Assert.IsNotNull(target);
            Assert.AreEqual(orginalString, target.DecryptString(target.EncryptString(orginalString)));

            // now test double encoding
            target = new Crypto("doubleencoding");
            // Encrypts the ciphertext a second time, then decrypts twice; the original text must
            // come back, so ciphertext must itself be valid input to EncryptString.
            encryptedString = target.EncryptString(orginalString);
            encryptedString = target.EncryptString(encryptedString);
            encryptedString = target.DecryptString(encryptedString);
            encryptedString = target.DecryptString(encryptedString);
            Assert.AreEqual(orginalString, encryptedString);
        }

    }
}
