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
            try
            {
                FileStream FO = new FileStream(FileOut, FileMode.Create);
                RijndaelManaged RMCrypto = new RijndaelManaged();

                RMCrypto.Key = System.Text.Encoding.Unicode.GetBytes(SymetricKey);
                RMCrypto.IV = new byte[] { 0x00, 0x01, 0x00, 0x02, 0x05, 0x09, 0x05, 0x09, 0x00, 0x04, 0x08, 0x00, 0x00, 0x00, 0x00, 0x00 };
            
                CryptoStream CSEncStream = new CryptoStream(FO, RMCrypto.CreateEncryptor(RMCrypto.Key, RMCrypto.IV), CryptoStreamMode.Write);
                FileStream FIn = new FileStream(FileIn, FileMode.Open);

                int data;
                while ((data = FIn.ReadByte()) != -1)
                {
                    CSEncStream.WriteByte((byte)data);
                }
                FIn.Close();
                CSEncStream.Close();
                FO.Close();
            }
            catch (System.Exception e)
            {			
                e.ToString();
            }
        }


        // @brief Decryption file
        // @param string FileIn
        // @param string FileOut
        public static void AES256DecryptFile(string FileIn, string FileOut)
        {
            try
            {
                FileStream FIn = new FileStream(FileIn, FileMode.Open);
                RijndaelManaged RMCrypto = new RijndaelManaged();

                RMCrypto.Key = System.Text.Encoding.Unicode.GetBytes(SymetricKey);
             
                RMCrypto.IV = new byte[] { 0x00, 0x01, 0x00, 0x02, 0x05, 0x09, 0x05, 0x09, 0x00, 0x04, 0x08, 0x00, 0x00, 0x00, 0x00, 0x00 };

                CryptoStream CSDecStream = new CryptoStream(FIn, RMCrypto.CreateDecryptor(RMCrypto.Key, RMCrypto.IV), CryptoStreamMode.Read);
                FileStream FOut = new FileStream(FileOut, FileMode.Create);

                int data;
                while ((data = CSDecStream.ReadByte()) != -1)
                {
                    FOut.WriteByte((byte)data);
                }

                FOut.Close();
                CSDecStream.Close();
                FIn.Close();
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
        }



    }

}
