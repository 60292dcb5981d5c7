/*
 * Turns text into Base64 ciphertext and back with Rijndael in CBC mode. Both methods derive the
 * key from the password with PasswordDeriveBytes using the same salt, hash name and iteration
 * count. A value from Encrypt only decrypts if Decrypt gets the same password, salt, hash
 * algorithm, iterations, initial vector and key size. Null or empty input returns an empty string
 * in both directions.
 */
using System;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public static class Encipherer {
    public static string Encrypt(string plainText, string password,
        string salt = "MessageQuest" , string hashAlgorithm = "SHA1",
		int passwordIterations = 2, string initialVector = "OFRna73m*aze01xY", int keySize = 256)
    {
        if (string.IsNullOrEmpty(plainText))
        {
            return string.Empty;
        }


        // The ASCII bytes of initialVector are the CBC IV and must match the cipher block size, 16
        // bytes for the default 128-bit Rijndael block.
        byte[] initialVectorBytes = Encoding.ASCII.GetBytes(initialVector);
        byte[] saltValueBytes = Encoding.ASCII.GetBytes(salt);
        byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

        // keySize / 8 converts bits to bytes, so the default 256 asks the deriver for 32 key
        // bytes.
        PasswordDeriveBytes derivedPassword = new PasswordDeriveBytes(password, saltValueBytes, hashAlgorithm, passwordIterations);

        byte[] keyBytes = derivedPassword.GetBytes(keySize / 8);

        RijndaelManaged symmetricKey = new RijndaelManaged();
        symmetricKey.Mode = CipherMode.CBC;

        byte[] cipherTextBytes = null;

        using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initialVectorBytes))
        {
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                        // FlushFinalBlock writes the padded last block, so ToArray after it holds
                        // the whole ciphertext.
                        cryptoStream.FlushFinalBlock();
                        cipherTextBytes = memStream.ToArray();
                        memStream.Close();
                        cryptoStream.Close();
                    }
                }
        }

        symmetricKey.Clear();
        return Convert.ToBase64String(cipherTextBytes);
    }
	
	public static string Decrypt(string cipherText, string password,
        string salt = "MessageQuest" , string hashAlgorithm = "SHA1",
		int passwordIterations = 2, string initialVector = "OFRna73m*aze01xY", int keySize = 256)
    {
        if (string.IsNullOrEmpty(cipherText))
        {
            return string.Empty;
        }

        byte[] initialVectorBytes = Encoding.ASCII.GetBytes(initialVector);
        byte[] saltValueBytes = Encoding.ASCII.GetBytes(salt);
        // Input that is not valid Base64 throws FormatException here, before any key work.
        byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

        PasswordDeriveBytes derivedPassword = new PasswordDeriveBytes(password, saltValueBytes, hashAlgorithm, passwordIterations);

        byte[] keyBytes = derivedPassword.GetBytes(keySize / 8);

        RijndaelManaged symmetricKey = new RijndaelManaged();
        symmetricKey.Mode = CipherMode.CBC;

        // The buffer is sized to the ciphertext because padding removal only shrinks the data, so
        // the plaintext always fits.
        byte[] plainTextBytes = new byte[cipherTextBytes.Length];
        int byteCount = 0;

        using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initialVectorBytes))
        {
                using (MemoryStream memStream = new MemoryStream(cipherTextBytes))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                    {
                        int read;
                        while ((read = cryptoStream.Read(plainTextBytes, byteCount, plainTextBytes.Length - byteCount)) > 0) byteCount += read;
                        memStream.Close();
                        cryptoStream.Close();
                    }
                }
        }

        symmetricKey.Clear();
        // Only the first byteCount bytes are decoded, so the unused tail of the oversized buffer
        // is ignored.
        return Encoding.UTF8.GetString(plainTextBytes, 0, byteCount);
    }

}
