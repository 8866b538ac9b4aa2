/*
 * Formats text for display: coin amounts scaled by 1e-4 or 1e-8 into templates fetched from
 * DatasetText, seconds as mm:ss, escaped newlines and tabs, and nicknames stripped of chars
 * outside a UTF-16 whitelist. The coin path picks a template, trims the number string to about
 * four characters, then puts any minus sign in front of the whole formatted text.
 */
using com.brabenor.tool;
using System;
using System.Text;

public static class StringTool
{

    /// <summary>
    /// Amounts from 100000000 use the 1e-8 scale and amounts from 10000 the 1e-4 scale; sub
    /// switches to the _Sub template only in those two cases.
    /// </summary>
    public static string GetCoinText(int coin, bool sub = false)
    {
        string number = string.Empty;
        string template = string.Empty;

        bool FushuFlag = false;
        if (coin < 0)
        {
            FushuFlag = true;
            coin = -coin;
        }
        if (coin >= 100000000)
        {
            float temp = (float)coin * 0.00000001f;
            number = temp.ToString();
            if (sub)
            {
                template = DatasetText.GetText("Coin_Hundred_Billion_Sub");
            }
            else
            {
                template = DatasetText.GetText("Coin_Hundred_Billion");
            }
        }
        else if (coin >= 10000)
        {
            float temp = (float)coin * 0.0001f;
            number = temp.ToString();
            if (sub)
            {
                template = DatasetText.GetText("Coin_Ten_Thousand_Sub");
            }
            else
            {
                template = DatasetText.GetText("Coin_Ten_Thousand");
            }

        }
        else
        {
            number = coin.ToString();
            template = DatasetText.GetText("Coin");
        }
        // Strings over four characters are cut according to where the point falls: 12345 gives
        // 1.2345, cut to 1.23; 150500 gives 15.05, cut to 15 because its first decimal is 0;
        // 1234567 gives 123.4567, cut to 123.
        if (number.Length > 4)
        {
            int index = number.IndexOf(".");
            if (index == 1)
            {
                if (number[2] == '0' && number[3] == '0')
                {
                    number = number.Substring(0, 1);
                }
                else if (number[3] == '0')
                {
                    number = number.Substring(0, 3);
                }
                else
                {
                    number = number.Substring(0, 4);
                }

            }
            else if (index == 2)
            {
                if (number[3] == '0')
                {
                    number = number.Substring(0, 2);
                }
                else
                {
                    number = number.Substring(0, 4);
                }
            }
            else if (index == 3)
            {
                number = number.Substring(0, 3);
            }
            else
            {
                number = number.Substring(0, 4);
            }
        }

        if (FushuFlag)
        {
            return "-" + string.Format(template, number);
        }
        else
        {
            return string.Format(template, number);
        }

    }

    /// <summary>
    /// Rounds to the nearest second and pads both fields to two digits, so 65.6 gives 01:06;
    /// minutes never wrap into hours, so 3600 gives 60:00.
    /// </summary>
    public static string GetTimeString(float clock)
    {
        int seconds = (int)(clock + 0.5f);
        int minutes = seconds / 60;
        int rest = seconds - minutes * 60;
        if (minutes < 10 && rest < 10)
        {
            return string.Format("0{0}:0{1}", minutes, rest);
        }
        if (minutes < 10)
        {
            return string.Format("0{0}:{1}", minutes, rest);
        }
        if (rest < 10)
        {
            return string.Format("{0}:0{1}", minutes, rest);
        }
        return string.Format("{0}:{1}", minutes, rest);
    }

    /// <summary>
    /// Turns literal backslash-n and backslash-t pairs into real newline and tab characters.
    /// </summary>
    internal static string Format(this string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return p;
        }
        return p.Replace("\\n", "\n").Replace("\\t", "\t");
    }

    internal static string FormatName(string nickname)
    {
        return filterEmoji(nickname);
    }

    /// <summary>
    /// Each test sees one UTF-16 char, so surrogate halves 0xD800–0xDFFF fail and every character
    /// outside the Basic Multilingual Plane, emoji included, is dropped, as are control chars other
    /// than 0, tab, LF and CR.
    /// </summary>
    private static bool isNorCharacter(char codePoint)
    {
        return (codePoint == 0x0)||(codePoint == 0x9) || (codePoint == 0xA) || (codePoint == 0xD)
                || ((codePoint >= 0x20) && (codePoint <= 0xD7FF)) || ((codePoint >= 0xE000) && (codePoint <= 0xFFFD))
                || ((codePoint >= 0x10000) && (codePoint <= 0x10FFFF));
    }

    private static bool containsEmoji(String source)
    {
        if (string.IsNullOrEmpty(source))
        {
            return false;
        }
        int len = source.Length;
        for (int i = 0; i < len; i++)
        {
            char codePoint = source[i];
            if (!isNorCharacter(codePoint))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the input itself when every char passes, so null stays null; otherwise keeps only
    /// passing chars, so a name with an emoji between A and B becomes AB.
    /// </summary>
    private static String filterEmoji(String source)
    {
        if (!containsEmoji(source))
        {
            return source;
        }
        StringBuilder buf = new StringBuilder(source.Length);
        int len = source.Length;
        for (int i = 0; i < len; i++)
        {
            char codePoint = source[i];
            if (isNorCharacter(codePoint))
            {
                buf.Append(codePoint);
            }
            else
            {
                continue;
            }
        }
        return buf.ToString();
    }

    /// <summary>
    /// Also treats the text null in any letter case as empty, so NULL returns true.
    /// </summary>
    internal static bool IsNullOrEmpty(this string str)
    {
        if (string.IsNullOrEmpty(str) || string.Equals(str, "null", StringComparison.CurrentCultureIgnoreCase))
        {
            return true;
        }
        return false;
    }
}
