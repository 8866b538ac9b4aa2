/*
 * Encrypts and decrypts bytes or strings with the RC4 stream cipher under one static key shared by
 * all callers. Because RC4 XORs the data with a keystream, encrypt and decrypt are the same
 * operation. Each call rebuilds the cipher state from the key, so every message starts at the same
 * keystream position. The string forms go UTF-8 then Base64, and decrypt reverses that order.
 */
using UnityEngine;
using System.Text; 

namespace com.brabenor.tool {
    public class FastCryptUtil {
        // 对象密钥
        private static byte[] key = Encoding.UTF8.GetBytes("CHANGE_ME_KEY");

        // 设置密钥
        public static void SetKey(string key_string) {
            // Affects every later call in the process, so both sides must set the same key before
            // exchanging data.
            key = Encoding.UTF8.GetBytes(key_string);
        }

        // 加密
        public static byte[] encrypt(byte[] data) {
            return rc4(data);
        }

        // 解密
        public static byte[] decrypt(byte[] data) {
            return rc4(data);
        }

        // 加密
        public static string encrypt(string s) {
            return System.Convert.ToBase64String(encrypt(Encoding.UTF8.GetBytes(s)));
        }

        // 解密
        public static string decrypt(string s) {
            return Encoding.UTF8.GetString(decrypt(System.Convert.FromBase64String(s)));
        }

        // RC4加密解密
        private static byte[] rc4(byte[] data) {
            byte[] mBox;
            byte[] cipher;
            long i = 0, j = 0;

            int kLen;
            long mLen;

            //初始化密钥S-BOX
            mBox = MakeKey(key, 256);
            kLen = mBox.Length;
            mLen = data.Length;

            //加解密
            cipher = new byte[mLen];
            for (long k = 0; k < mLen; k++) {
                i = (i + 1) % kLen;
                j = (j + mBox[i]) % kLen;

                byte temp = mBox[i];  //交互S-BOX 一个字节的值
                mBox[i] = mBox[j];
                mBox[j] = temp;

                byte a = data[k];
                byte b = mBox[(mBox[i] + mBox[j]) % kLen];
                cipher[k] = (byte)(a ^ b);  //异或
            }
            return cipher;
        }

        // 生成密钥S-BOX, kLen表示S-BOX长度
        private static byte[] MakeKey(byte[] pass, int kLen) {
            byte[] mBox = new byte[kLen];//密钥S-BOX
            long i;
            for (i = 0; i < kLen; i++) {
                mBox[i] = (byte)i;
            }

            long j = 0;
            for (i = 0; i < kLen; i++) {
                // Key bytes repeat cyclically: a 5-byte key feeds its bytes 0 to 4 at i = 0 to 4,
                // then again at i = 5 to 9.
                j = (j + mBox[i] + pass[i % pass.Length]) % kLen;
                byte temp = mBox[i];
                mBox[i] = mBox[j];
                mBox[j] = temp;
            }
            return mBox;//生成密钥S-BOX完毕
        }

    }
}
