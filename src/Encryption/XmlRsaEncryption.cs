/*
 * Signs and encrypts, or decrypts and verifies, license XML documents with RSA helpers chosen from
 * an AuthorEncryptionKey. Each Process call copies InputDocument into a new XmlDocument, threads
 * it by ref through the private steps, and assigns OutputDocument only when every step succeeds.
 * On failure a step stores a LicenseError in LastError and returns false. Encryption signs first
 * and then encrypts, and decryption runs the same steps in reverse, decrypting before it verifies.
 * Keys of cert type LWS take a separate path: an AES key is generated and stored in the document,
 * RSA-encrypted, and the AES key decrypts the content on the way back.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;
using com.garravan.Client.Encryption.Cryptography.Xml;

namespace com.garravan.Client.Encryption
{
    /// <summary>
    /// Produces the protected document; SignatureOptions and EncryptionOptions, inherited from the
    /// base class, decide which steps run and with which key.
    /// </summary>
    public class XmlRsaEncryption : XmlRsaEncryptionBase
    {
        #region Public Methods
        public XmlRsaEncryption()
            : base()
        { }
        /// <summary>
        /// SignWithAuthorKeyOnly is not VerifyWithAuthorKeyOnly, so by default ProcessSignature
        /// signs with the client key; the parameterless constructor leaves SignatureOptions at the
        /// base class default.
        /// </summary>
        public XmlRsaEncryption(AuthorEncryptionKey encryptionKey, XmlDocument input)
            : base(encryptionKey, input)
        {
            SignatureOptions = XmlRsaSignatureOptions.SignWithAuthorKeyOnly;
        }
        public XmlRsaEncryption(AuthorEncryptionKey encryptionKey, string input)
            : base(encryptionKey, input)
        {
            SignatureOptions = XmlRsaSignatureOptions.SignWithAuthorKeyOnly;
        }
        public XmlRsaEncryption(AuthorEncryptionKey encryptionKey, XmlNode input)
            : base(encryptionKey, input)
        {
            SignatureOptions = XmlRsaSignatureOptions.SignWithAuthorKeyOnly;
        }

        // Encrypt and/or sign, preserving switch settings
        public override bool Process()
        {
            // The input is reparsed into a fresh document so that signing and encryption never
            // change InputDocument; the resolver is cleared before LoadXml so no external DTDs or
            // entities are fetched while parsing.
            XmlDocument output = new XmlDocument();

            // Read input document as a raw string
            output.XmlResolver = null;
            output.LoadXml(InputDocument.InnerXml);

            // Legacy certificates are signed and then encrypted with a generated AES key
            if (KeyValueReader.ReadValue(KeyConverter.Convert(EncryptionKey)) == AuthorEncryptionKey.AuthorEncryptionKeyCertType.LWS)
            {
                // The LWS path signs and encrypts in one method and returns here, so
                // ProcessSignature and ProcessEncryption never run for these keys.
                if (ProcessLegacySignatureAndEncryption(ref output) == false)
                {
                    return false;
                }
                OutputDocument = output;
                return true;
            }

            // Signing comes before encryption, so the signature covers the plaintext;
            // XmlRsaDecryption decrypts first and verifies afterwards to match.
            if (ProcessSignature(ref output) == false)
            {
                return false;
            }
            if (ProcessEncryption(ref output) == false)
            {
                return false;
            }
            OutputDocument = output;
            return true;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Encrypts the element named by string resource 1245 in place; EncryptNone leaves the
        /// document unchanged and counts as success.
        /// </summary>
        private bool ProcessEncryption(ref XmlDocument output)
        {
            // Abort if nothing to process
            if (EncryptionOptions == XmlRsaEncryptionOptions.EncryptNone)
            {
                return true;
            }

            // Determine which keys to use to process the encryption
            RsaHelper encryption;
            // Example: EncryptWithBothKeys or DecryptWithAuthorKeyOnly takes the server key from
            // XmlCipherFactoryAlt, and any other option value takes the client key from
            // XmlCipherFactory.
            if (EncryptionOptions == XmlRsaEncryptionOptions.DecryptWithAuthorKeyOnly
                || EncryptionOptions == XmlRsaEncryptionOptions.EncryptWithBothKeys)
            {
                encryption = XmlCipherFactoryAlt.GetServerKey(EncryptionKey);
            }
            else
            {
                encryption = XmlCipherFactory.GetClientKey(EncryptionKey);
            }

            try
            {
                encryption.EncryptXmlElement(ref output, StringResources.LookupString(1245));
            }
            catch (Exception ex)
            {
                // Any exception from the helper becomes an encryption error, so callers only ever
                // see the bool result and LastError.
                LastError = new LicenseError(LicenseError.Base64CodeType.Error_Processing_Cert_Encryption, ex);
                return false;
            }

            // Type.GetType returns a value only under the Mono runtime; only there, after
            // encryption succeeds, the first element anywhere below the root with the tag from
            // resource 1225 is removed.
            if (Type.GetType("Mono.Runtime") != null)
            {
                XmlNodeList nodes =
                    output.DocumentElement.GetElementsByTagName(StringResources.LookupString(1225));

                if (nodes.Count > 0)
                {
                    XmlNode theNode = nodes[0];
                    if (theNode != null)
                    {
                        if (theNode.ParentNode != null)
                        {
                            theNode.ParentNode.RemoveChild(theNode);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Generates a fresh AES key and IV, appends them to the root, signs the document,
        /// RSA-encrypts that key element, and then AES-encrypts the element named by resource 1329.
        /// A reader therefore has to recover the AES key with RSA before it can decrypt the
        /// content.
        /// </summary>
        private bool ProcessLegacySignatureAndEncryption(ref XmlDocument output)
        {
            // Abort if nothing to process
            if (EncryptionOptions == XmlRsaEncryptionOptions.EncryptNone)
            {
                return true;
            }

            // Determine which keys to use to process the encryption
            RsaHelper encryption;
            if (EncryptionOptions == XmlRsaEncryptionOptions.DecryptWithAuthorKeyOnly
                || EncryptionOptions == XmlRsaEncryptionOptions.EncryptWithBothKeys)
            {
                encryption = XmlSignerFactoryAlt.GetExtendedServerKey(EncryptionKey);
            }
            else
            {
                encryption = XmlSignerFactory.GetExtendedClientKey(EncryptionKey);
            }

            try
            {
                // The using block disposes the AES cipher even when a step returns false early.
                using (AesSymmetricCipher aesInfo = new AesSymmetricCipher())
                {
                    byte[] aesIv = aesInfo.IV;
                    byte[] aesKey = aesInfo.Key;
                    // The buffer holds the key followed by the IV; with a 3-byte key and a 2-byte
                    // IV, bytes 0–2 are the key and bytes 3–4 are the IV, the split
                    // ProcessDecryptionLegacy expects when it reads the key back.
                    byte[] aesKeyAndIv = new byte[aesKey.Length + aesIv.Length];
                    Array.Copy(aesKey, aesKeyAndIv, aesKey.Length);
                    Array.Copy(aesIv, 0, aesKeyAndIv, aesKey.Length, aesIv.Length);
                    // The key element is added before signing, so the signature also covers the
                    // base64 key and IV.
                    XmlUtil.AppendToRoot(ref output, StringResources.LookupString(1217), Convert.ToBase64String(aesKeyAndIv));

                    // Sign the document
                    if (SignatureOptions != XmlRsaSignatureOptions.DontSign)
                    {
                        try
                        {
                            // Same key choice as ProcessSignature, but through the extended keys
                            // from XmlSignerFactory and XmlSignerFactoryAlt.
                            if (SignatureOptions == XmlRsaSignatureOptions.VerifyWithAuthorKeyOnly)
                            {
                                XmlSignerFactoryAlt.GetExtendedServerKey(EncryptionKey).SignXmlDocument(ref output);
                            }
                            else
                            {
                                XmlSignerFactory.GetExtendedClientKey(EncryptionKey).SignXmlDocument(ref output);
                            }
                        }
                        catch (Exception ex)
                        {
                            LastError = new LicenseError(LicenseError.Base64CodeType.Error_Processing_Cert_Signature, ex);
                            return false;
                        }
                    }

                    // This RSA step has no catch of its own, so its exceptions reach the outer
                    // handler and are reported as encryption errors rather than signature errors.
                    encryption.EncryptXmlElement(ref output, StringResources.LookupString(1217));

                    try
                    {
                        // The AES encryption must come after signing, because the signature was
                        // computed over this element's plaintext.
                        aesInfo.EncryptElement(ref output, StringResources.LookupString(1329));
                    }
                    catch (Exception ex)
                    {
                        LastError = new LicenseError(LicenseError.Base64CodeType.Error_Processing_Cert_Encryption, ex);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Also catches failures from creating the AES cipher and from AppendToRoot.
                LastError = new LicenseError(LicenseError.Base64CodeType.Error_Processing_Cert_Encryption, ex);
                return false;
            }

            // Same Mono-only removal as in ProcessEncryption, but for the tag from resource 1325.
            if (Type.GetType("Mono.Runtime") != null)
            {
                XmlNodeList nodes =
                    output.DocumentElement.GetElementsByTagName(StringResources.LookupString(1325));

                if (nodes.Count > 0)
                {
                    XmlNode theNode = nodes[0];
                    if (theNode != null)
                    {
                        if (theNode.ParentNode != null)
                        {
                            theNode.ParentNode.RemoveChild(theNode);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Signs the whole document in place; DontSign skips the step, VerifyWithAuthorKeyOnly uses
        /// the server key, and every other value uses the client key.
        /// </summary>
        private bool ProcessSignature(ref XmlDocument output)
        {
            // Abort if no signature needed
            if (SignatureOptions == XmlRsaSignatureOptions.DontSign)
            {
                return true;
            }

            // Sign the document
            try
            {
                if (SignatureOptions == XmlRsaSignatureOptions.VerifyWithAuthorKeyOnly)
                {
                    XmlCipherFactoryAlt.GetServerKey(EncryptionKey).SignXmlDocument(ref output);
                }
                else
                {
                    XmlCipherFactory.GetClientKey(EncryptionKey).SignXmlDocument(ref output);
                }
            }
            catch (Exception ex)
            {
                LastError = new LicenseError(LicenseError.Base64CodeType.Error_Processing_Cert_Signature, ex);
                return false;
            }

            return true;
        }

        #endregion
    }

    /// <summary>
    /// Reverses XmlRsaEncryption: it decrypts the document and then verifies its signature, and can
    /// also accept documents in the LWS format.
    /// </summary>
    public class XmlRsaDecryption : XmlRsaEncryptionBase
    {
        #region Private Fields
        /// <summary>
        /// Selects whether the decryption steps act on matching elements anywhere in the document
        /// or only on direct children of the root; every constructor sets it to true.
        /// </summary>
        private bool _recursive;
        /// <summary>
        /// Starts false, so a single key chosen from SignatureOptions verifies the signature unless
        /// the caller opts in.
        /// </summary>
        private bool _verifyWithBothKeys;
        #endregion

        #region Public Methods
        public XmlRsaDecryption()
            : base()
        {
            _recursive = true;
        }
        /// <summary>
        /// VerifyWithAuthorKeyOnly is not SignWithAuthorKeyOnly, so by default verification uses
        /// the server key.
        /// </summary>
        public XmlRsaDecryption(AuthorEncryptionKey encryptionKey, XmlDocument input)
            : base(encryptionKey, input)
        {
            _recursive = true;
            SignatureOptions = XmlRsaSignatureOptions.VerifyWithAuthorKeyOnly;
        }
        public XmlRsaDecryption(AuthorEncryptionKey encryptionKey, string input)
            : base(encryptionKey, input)
        {
            _recursive = true;
            SignatureOptions = XmlRsaSignatureOptions.VerifyWithAuthorKeyOnly;
        }
        public XmlRsaDecryption(AuthorEncryptionKey encryptionKey, XmlNode input)
            : base(encryptionKey, input)
        {
            _recursive = true;
            SignatureOptions = XmlRsaSignatureOptions.VerifyWithAuthorKeyOnly;
        }

		public bool Recursive
		{
			get { return _recursive; }
			set { _recursive = value; }
		}

		public bool VerifyWithBothKeys
		{
			get { return _verifyWithBothKeys; }
			set { _verifyWithBothKeys = value; }
		}

		/// <summary>
		/// Decrypts and then verifies; OutputDocument is assigned only after both steps succeed on
		/// whichever path is taken.
		/// </summary>
		public override bool Process()
		{
			XmlDocument output = new XmlDocument();

			// Read input document as a raw string
			output.XmlResolver = null;
			// The resolver is cleared before parsing so no external resources are fetched while
			// the input is loaded.
			output.LoadXml(InputDocument.OuterXml);

			// Legacy documents are first processed the legacy way - if that fails, the
			//  EnvelopeUpgradeBehavior option decides whether to continue the current way
			if (KeyValueReader.ReadValue(KeyConverter.Convert(EncryptionKey)) == AuthorEncryptionKey.AuthorEncryptionKeyCertType.LWS
				&& InputDocument.OuterXml.Contains(StringResources.LookupString(1095)))
			{
				// The LWS path is tried only when the key type is LWS and the serialized input
				// contains the marker from string resource 1095.
				if (ProcessLegacyDecryption(ref output) == false)
				{
					// With UpgradeAndVerifyOldDocument, a failed legacy decryption clears
					// LastError and falls through to the regular path using the same output
					// instance; any other setting fails here.
					if (EnvelopeUpgradeBehavior == XmlEnvelopeUpgradeBehavior.UpgradeAndVerifyOldDocument)
					{
						LastError = new LicenseError();
					}
					else
					{
						return false;
					}
				}
				else
				{
					// A successful legacy decryption is verified with the extended keys and
					// returns without running the regular steps.
					if (ProcessLegacyVerification(ref output) == false)
					{
						return false;
					}

					OutputDocument = output;
					return true;
				}
			}

			// Decryption must come before verification because the signature was made over the
			// plaintext before encryption.
			if (ProcessDecryption(ref output) == false)
			{
				return false;
			}

			// Verify the document signature
			if (ProcessVerification(ref output) == false)
			{
				return false;
			}
			OutputDocument = output;
			return true;
		}
		#endregion

		#region Private Methods
		// Decrypt the document
		private bool ProcessDecryption(ref XmlDocument output)
		{
			// Abort if nothing to process
			if (EncryptionOptions == XmlRsaEncryptionOptions.DecryptNone)
			{
				// DecryptNone leaves the document encrypted and still counts as success, so
				// verification runs on whatever is present.
				return true;
			}

			// Determine which keys to use to process the decryption
			RsaHelper decryption;
			// The key choice mirrors the sender: DecryptWithAuthorKeyOnly or
			// EncryptWithAuthorKeyOnly uses the client key, and every other value uses the server
			// key.
			if (EncryptionOptions == XmlRsaEncryptionOptions.DecryptWithAuthorKeyOnly
				|| EncryptionOptions == XmlRsaEncryptionOptions.EncryptWithAuthorKeyOnly)
			{
				decryption = XmlCipherFactory.GetClientKey(EncryptionKey);
			}
			else
			{
				decryption = XmlCipherFactoryAlt.GetServerKey(EncryptionKey);
			}

			// Perform the decryption
			try
			{
				// Recursive is passed on, so the helper applies the same scope rule as
				// ProcessDecryptionLegacy.
				decryption.DecryptElements(ref output, Recursive);
			}
			catch (Exception e)
			{
				LastError = new LicenseError(LicenseError.Base64CodeType.Error_Processing_Cert_Encryption, e);
				return false;
			}
			return true;
		}

		// Decrypt the document v4.1 Style
		private bool ProcessLegacyDecryption(ref XmlDocument output)
		{
			// Abort if nothing to process
			if (EncryptionOptions == XmlRsaEncryptionOptions.DecryptNone)
			{
				return true;
			}

			// Determine which keys to use to process the decryption
			RsaHelper decryption;
			// Same key choice as ProcessDecryption, but through the extended keys used by the LWS
			// format.
			if (EncryptionOptions == XmlRsaEncryptionOptions.DecryptWithAuthorKeyOnly
				|| EncryptionOptions == XmlRsaEncryptionOptions.EncryptWithAuthorKeyOnly)
			{
				decryption = XmlSignerFactory.GetExtendedClientKey(EncryptionKey);
			}
			else
			{
				decryption = XmlSignerFactoryAlt.GetExtendedServerKey(EncryptionKey);
			}

			// Perform the decryption
			try
			{
				// The RSA step comes first; its result must contain the base64 AES key and IV that
				// the next steps read.
				decryption.DecryptNamedElement(ref output, Recursive, PPLUSXmlNodeNames.EncryptedKey_Node, PPLUSXmlNodeNames.EncryptedData_Node);
			}
			catch (Exception e)
			{
				LastError = new LicenseError(LicenseError.Base64CodeType.Error_Processing_Cert_Encryption, e);
				return false;
			}

			string aesKeyAndIvBase64 = String.Empty;
			// The base64 key and IV are read from the child of the root named EncryptedData_Node;
			// if that child is absent the string stays empty and the AES step fails in its catch.
			ElementValueReader.GetChildText(output.DocumentElement, PPLUSXmlNodeNames.EncryptedData_Node, ref aesKeyAndIvBase64);

			try
			{
				// Only elements whose Name attribute equals resource 1162 are AES-decrypted here.
				ProcessDecryptionLegacy(ref output, aesKeyAndIvBase64, PPLUSXmlNodeNames.EncryptedKey_Node, StringResources.LookupString(1162));
			}
			catch (Exception e)
			{
				LastError = new LicenseError(LicenseError.Base64CodeType.Error_Processing_Cert_Encryption, e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Repeatedly finds one element named oldElementName, AES-decrypts its content with the key
		/// and IV in the base64 string key, and swaps in a new element named after its Name
		/// attribute. The loop ends when no candidate remains, or when none has a matching Name
		/// attribute.
		/// </summary>
		private void ProcessDecryptionLegacy(ref XmlDocument output, string key, string oldElementName, string nodeNameAttribute)
		{
			while (true)
			{
				// The candidates are copied into a List on every pass because each replacement
				// changes the document, and GetElementsByTagName returns a live list.
				List<XmlNode> oldElements = new List<XmlNode>();
				
				// Recursive collects matching elements at any depth; otherwise only direct
				// children of the root are considered.
				if (Recursive)
				{
					XmlNodeList nodes = output.GetElementsByTagName(oldElementName);
					for (int i = 0; i < nodes.Count; i++)
					{
						oldElements.Add(nodes[i]);
					}
				}
				else
				{
					for (int i = 0; i < output.DocumentElement.ChildNodes.Count; i++)
					{
						if (oldElementName == output.DocumentElement.ChildNodes[i].Name)
						{
							oldElements.Add(output.DocumentElement.ChildNodes[i]);
						}
					}
				}

				if (oldElements.Count < 1)
				{
					break;
				}

				XmlNode oldElement = null;
				// With an empty filter the first candidate is used; otherwise the loop keeps the
				// last candidate whose Name attribute matches, since later matches overwrite
				// earlier ones.
				if (String.IsNullOrEmpty(nodeNameAttribute))
				{
					oldElement = oldElements[0];
				}
				else
				{
					for (int i = 0; i < oldElements.Count; i++)
					{
						if (oldElements[i].Attributes[PPLUSXmlNodeNames.Name_Attribute].Value == nodeNameAttribute)
						{
							oldElement = oldElements[i];
						}
					}
				}

				if (oldElement == null)
				{
					break;
				}

				string elementName = oldElement.Attributes["Name"].Value;

				// The ciphertext is taken as base64 text from the first child of the element's
				// first child.
				XmlNode encryptedValueNode = oldElement.ChildNodes[0].ChildNodes[0];
				XmlElement element = output.CreateElement(elementName);
				// The key is split in the same layout it was packed in: the first GetInt(102)
				// bytes are the AES key and the next GetInt(74) bytes are the IV.
				byte[] aesIv = new byte[LookupTables.GetInt(74)];
				byte[] aesKey = new byte[LookupTables.GetInt(102)];
				byte[] aesKeyAndIv = System.Convert.FromBase64String(key);
				System.Array.Copy(aesKeyAndIv, LookupTables.GetInt(102), aesIv, 0, LookupTables.GetInt(74));
				System.Array.Copy(aesKeyAndIv, aesKey, LookupTables.GetInt(102));
				using (AesSymmetricCipher aesInfo = new AesSymmetricCipher(aesIv, aesKey))
				{
					byte[] encryptedData = System.Convert.FromBase64String(encryptedValueNode.InnerXml);
					// The decrypted bytes are read as UTF-8 and parsed as the new element's inner
					// markup, so malformed plaintext throws and is reported by the caller's catch.
					element.InnerXml = Encoding.UTF8.GetString(aesInfo.Decrypt(encryptedData));
				}
				// Together the two loops clear every byte of the combined buffer, from 0 to the
				// key length plus the IV length minus one, as well as the separate key and IV
				// arrays.
				for (int i = 0; i < LookupTables.GetInt(74); i++)
				{
					aesKeyAndIv[i] = 0;
					aesIv[i] = 0;
				}
				for (int i = 0; i < LookupTables.GetInt(102); i++)
				{
					aesKeyAndIv[i + LookupTables.GetInt(74)] = 0;
					aesKey[i] = 0;
				}

				// Replacing the node takes it out of the next pass's search, which lets the loop
				// move on to the next candidate.
				oldElement.ParentNode.ReplaceChild(element, oldElement);
			}
		}

		// Verify the document signature
		private bool ProcessVerification(ref XmlDocument output)
		{
			// Abort if no verification needed
			if (SignatureOptions == XmlRsaSignatureOptions.DontVerify)
			{
				return true;
			}

			// Determine which key to use to process the verification
			RsaHelper signatureType;
			// The key chosen here is only used when VerifyWithBothKeys is false.
			if (SignatureOptions == XmlRsaSignatureOptions.SignWithAuthorKeyOnly)
			{
				signatureType = XmlCipherFactory.GetClientKey(EncryptionKey);
			}
			else
			{
				signatureType = XmlCipherFactoryAlt.GetServerKey(EncryptionKey);
			}

			// Verify the signature
			try
			{
				XmlDocument authorPublicKeyVerifiedDocument;
				if (VerifyWithBothKeys)
				{
					// The signature is accepted if either key verifies it
					authorPublicKeyVerifiedDocument = new XmlDocument();
					authorPublicKeyVerifiedDocument.XmlResolver = null;
					// A copy is taken before the first attempt, so the server key checks the
					// document as it was, whatever the client key check did to output.
					authorPublicKeyVerifiedDocument.LoadXml(output.OuterXml);
					if (XmlCipherFactory.GetClientKey(EncryptionKey).VerifyXmlSignature(output) == false)
					{
						// Because output is passed by ref, the caller keeps this copy whenever the
						// client key check fails.
						output = authorPublicKeyVerifiedDocument;
						if (XmlCipherFactoryAlt.GetServerKey(EncryptionKey).VerifyXmlSignature(output) == false)
						{
							LastError = new LicenseError(LicenseError.Base64CodeType.Error_Verifying_Signature);
							return false;
						}
					}
				}
				else if (signatureType.VerifyXmlSignature(output) == false)
				{
					LastError = new LicenseError(LicenseError.Base64CodeType.Error_Verifying_Signature);
					return false;
				}

			}
			catch (Exception e)
			{
				LastError = new LicenseError(LicenseError.Base64CodeType.Error_Verifying_Signature, e);
				return false;
			}

			return true;
		}

		// Verify the document signature legacy 4.1
		private bool ProcessLegacyVerification(ref XmlDocument output)
		{
			// Abort if no verification needed
			if (SignatureOptions == XmlRsaSignatureOptions.DontVerify)
			{
				// Same scheme as ProcessVerification but with the extended keys; on success it
				// also removes the node named Author_Signature_Node from the root.
				return true;
			}

			// Determine which key to use to process the verification
			RsaHelper signatureType;
			if (SignatureOptions == XmlRsaSignatureOptions.SignWithAuthorKeyOnly)
			{
				signatureType = XmlSignerFactory.GetExtendedClientKey(EncryptionKey);
			}
			else
			{
				signatureType = XmlSignerFactoryAlt.GetExtendedServerKey(EncryptionKey);
			}

			// Verify the signature
			try
			{
				XmlDocument authorPublicKeyVerifiedDocument;
				if (VerifyWithBothKeys)
				{
					// The signature is accepted if either key verifies it
					authorPublicKeyVerifiedDocument = new XmlDocument();
					authorPublicKeyVerifiedDocument.XmlResolver = null;
					authorPublicKeyVerifiedDocument.LoadXml(output.OuterXml);
					// Example: when the client key check fails but the server key check succeeds,
					// the method returns true and output is the copy made before the first check.
					if (XmlSignerFactory.GetExtendedClientKey(EncryptionKey).VerifyXmlSignature(output) == false)
					{
						output = authorPublicKeyVerifiedDocument;
						if (XmlSignerFactoryAlt.GetExtendedServerKey(EncryptionKey).VerifyXmlSignature(output) == false)
						{
							LastError = new LicenseError(LicenseError.Base64CodeType.Error_Verifying_Signature);
							return false;
						}
					}
				}
				else if (signatureType.VerifyXmlSignature(output) == false)
				{
					LastError = new LicenseError(LicenseError.Base64CodeType.Error_Verifying_Signature);
					return false;
				}
			}
			catch (Exception e)
			{
				LastError = new LicenseError(LicenseError.Base64CodeType.Error_Verifying_Signature, e);
				return false;
			}

			// Remove AuthorSig (no longer needed after this point)
			output.DocumentElement.RemoveChild(output.DocumentElement.SelectSingleNode(PPLUSXmlNodeNames.Author_Signature_Node));

			return true;
		}
		#endregion
	}
}
