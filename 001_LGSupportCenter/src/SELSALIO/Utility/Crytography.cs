/*
 * Encrypts one file into another with Rijndael (AES, default 128-bit block) and decrypts such a
 * file back. Both methods use the same fixed key string and the same fixed IV, so
 * AES256DecryptFile reads what AES256EncryptFile writes. Each method streams byte by byte through
 * a CryptoStream and closes its streams in order. On any error it closes the open files and
 * rethrows.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace SELSALIO.Utility
{
    class Crytography
    {
        // @brief AES256 Encrypt and Decrypt
        static readonly string SymetricKey = "PLACEHOLDER0";

        // @brief Encryption file
        // @param string FileIn    
        // @param string FileOut    
        public static void AES256EncryptFile(string FileIn, string FileOut)
        {
            FileStream FO = null;
            FileStream FIn = null;
            try
            {
                FO = new FileStream(FileOut, FileMode.Create);
                RijndaelManaged RMCrypto = new RijndaelManaged();

                // The key is the UTF-16 bytes of the string, two per character, so the string's
                // length fixes the key size; decryption must derive it the same way.
                RMCrypto.Key = System.Text.Encoding.Unicode.GetBytes(SymetricKey);
                RMCrypto.IV = new byte[] { 0x00, 0x01, 0x00, 0x02, 0x05, 0x09, 0x05, 0x09, 0x00, 0x04, 0x08, 0x00, 0x00, 0x00, 0x00, 0x00 };
            
                // In Write mode the encryptor takes what is written and emits ciphertext into FO
                // in whole 16-byte blocks.
                CryptoStream CSEncStream = new CryptoStream(FO, RMCrypto.CreateEncryptor(RMCrypto.Key, RMCrypto.IV), CryptoStreamMode.Write);
                FIn = new FileStream(FileIn, FileMode.Open);

                int data;
                // ReadByte yields 0 to 255, or -1 at end of file, so the cast to byte loses
                // nothing.
                while ((data = FIn.ReadByte()) != -1)
                {
                    CSEncStream.WriteByte((byte)data);
                }
                FIn.Close();
                // Closing the CryptoStream writes the last padded block, so the output is
                // incomplete until this runs.
                CSEncStream.Close();
                FO.Close();
            }
            catch (System.Exception)
            {
                // The files are let go, and the caller learns that no encrypted file was written.
                FIn?.Close();
                FO?.Close();
                throw;
            }
        }


        // @brief Decryption file
        // @param string FileIn
        // @param string FileOut
        public static void AES256DecryptFile(string FileIn, string FileOut)
        {
            FileStream FIn = null;
            FileStream FOut = null;
            try
            {
                FIn = new FileStream(FileIn, FileMode.Open);
                RijndaelManaged RMCrypto = new RijndaelManaged();

                RMCrypto.Key = System.Text.Encoding.Unicode.GetBytes(SymetricKey);
             
                RMCrypto.IV = new byte[] { 0x00, 0x01, 0x00, 0x02, 0x05, 0x09, 0x05, 0x09, 0x00, 0x04, 0x08, 0x00, 0x00, 0x00, 0x00, 0x00 };

                // In Read mode the decryptor pulls ciphertext from FIn; with the default padding
                // the last block is checked and stripped, and a bad one throws once the end is
                // read.
                CryptoStream CSDecStream = new CryptoStream(FIn, RMCrypto.CreateDecryptor(RMCrypto.Key, RMCrypto.IV), CryptoStreamMode.Read);
                // Create makes a new output file or truncates an existing one, after the input and
                // decryptor are ready.
                FOut = new FileStream(FileOut, FileMode.Create);

                int data;
                while ((data = CSDecStream.ReadByte()) != -1)
                {
                    FOut.WriteByte((byte)data);
                }

                FOut.Close();
                CSDecStream.Close();
                FIn.Close();
            }
            catch (System.Exception)
            {
                // A corrupt or wrongly padded input is reported, not left as a silently cut output.
                FOut?.Close();
                FIn?.Close();
                throw;
            }
        }



    }

}
