/*
 * Builds and reads big-endian binary frames whose payloads are JSON encoded as UTF-8. Every
 * outgoing frame begins with a two-byte length that counts the bytes after it. Headed frames then
 * carry user id, game id and cmd, with the payload starting at offset 10, while the payload-only
 * forms put the JSON right after the length. ReadInt and ReadUint16 decode incoming fields through
 * two static scratch buffers that each call clears and refills.
 */
using com.brabenor.tool;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public static class ProtocolEx
{

    public const string tag_protocolex = "protocolex";

    private static Encoding encoding = Encoding.UTF8;
    /// <summary>
    /// Shared by every ReadInt and ReadUint16 call rather than allocated for each read.
    /// </summary>
    private static byte[] temp_int = new byte[4];
    private static byte[] temp_short = new byte[2];

    /// <summary>
    /// Reads a big-endian int at 0 and two ushorts at 4 and 6; data shorter than 8 bytes makes
    /// Array.Copy throw.
    /// </summary>
    public static PayloadHead ParseHead(byte[] data)
    {
        int size_msg = ReadInt(data, 0);
        ushort user_id = ReadUint16(data, 4);
        ushort game_id = ReadUint16(data, 6);
        return new PayloadHead(size_msg, user_id, game_id);
    }

    public static byte ReadByte(byte[] data, int offset)
    {
        return data[offset];
    }

    /// <summary>
    /// Reverses the copied bytes on little-endian hosts so they are read as big-endian: 00 00 01 02
    /// gives 258.
    /// </summary>
    public static int ReadInt(byte[] data, int offset)
    {
        ResetData(temp_int);
        Array.Copy(data, offset, temp_int, 0, 4);
        if (BitConverter.IsLittleEndian)
        {
            Array.Reverse(temp_int);
        }
        int value = BitConverter.ToInt32(temp_int, 0);
        return value;
    }

    public static ushort ReadUint16(byte[] data, int offset)
    {
        ResetData(temp_short);
        Array.Copy(data, offset, temp_short, 0, 2);
        if (BitConverter.IsLittleEndian)
        {
            Array.Reverse(temp_short);
        }
        ushort value = BitConverter.ToUInt16(temp_short, 0);
        return value;
    }

    private static void ResetData(byte[] data)
    {
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = 0;
        }
    }

    /// <summary>
    /// Decodes from offset to the end as UTF-8, so any trailing bytes become part of the JSON text.
    /// </summary>
    public static T ParsePayload<T>(byte[] data, int offset = 0) where T : ISerializableJson, new()
    {
        string str = encoding.GetString(data, offset, data.Length - offset);
        TestTool.Log(tag_protocolex, "Parse Payload:" + typeof(T) + "   " + str);
        return JsonConvert.Deserialize<T>(str);
    }

    /// <summary>
    /// MiniJSON returns a Dictionary&lt;string, object&gt; for an object and a List&lt;object&gt;
    /// for an array, so T must match the top-level JSON or the cast throws.
    /// </summary>
    public static T ParsePayload2<T>(byte[] data, int offset = 0)
    {
        string str = encoding.GetString(data, offset, data.Length - offset);
        TestTool.Log(tag_protocolex, "Parse Payload:" + "   " + str);
        return (T)Json.Deserialize(str);
    }

    /// <summary>
    /// The length counts the eight header bytes plus the payload's UTF-8 bytes, not itself: a
    /// 2-byte payload gives length 10 in a 12-byte array.
    /// </summary>
    public static byte[] GetData(PayloadHead message, ISerializableJson payload)
    {
        ushort size = 8;
        string str = null;
        if (payload != null)
        {
            str = JsonConvert.Serialize(payload);
            ushort payload_size = (ushort)encoding.GetByteCount(str);
            size += payload_size;
        }
        byte[] data = new byte[size + 2];
        AddBuff(data, GetBytes(size), 0);
        AddBuff(data, GetBytes(message.userid), 2);
        AddBuff(data, GetBytes(message.gameid), (2 + 4));
        AddBuff(data, GetBytes(message.cmd), 8);
        if (!string.IsNullOrEmpty(str))
        {
            encoding.GetBytes(str, 0, str.Length, data, 10);
        }
        TestTool.Log(tag_protocolex, "Protocol Str:" + message + "   " + str);
        TestTool.Log(tag_protocolex, "Total Size:" + size);
        return data;
    }

    /// <summary>
    /// A null payload yields two zero bytes, a frame whose length is 0.
    /// </summary>
    public static byte[] GetData(ISerializableJson payload)
    {        
        ushort size = 0;
        string str = null;
        if (payload != null)
        {
            str = JsonConvert.Serialize(payload);
            ushort payload_size = (ushort)encoding.GetByteCount(str);
            size += payload_size;
        }
        byte[] data = new byte[size + 2];
        AddBuff(data, GetBytes(size), 0);
        if (!string.IsNullOrEmpty(str))
        {
            TestTool.Log(tag_protocolex, "Protocol Str:" + str);
            encoding.GetBytes(str, 0, str.Length, data, 2);
        }
        return data;
    }

    /// <summary>
    /// Same frame as the ISerializableJson overload, but serialized with MiniJSON.
    /// </summary>
    public static byte[] GetData(IDictionary payload)
    {
        ushort size = 0;
        string str = null;
        if (payload != null)
        {
            str = Json.Serialize(payload);
            ushort payload_size = (ushort)encoding.GetByteCount(str);
            size += payload_size;
        }
        byte[] data = new byte[size + 2];
        AddBuff(data, GetBytes(size), 0);
        if (!string.IsNullOrEmpty(str))
        {
            TestTool.Log(tag_protocolex, "Protocol Str:" + str);
            encoding.GetBytes(str, 0, str.Length, data, 2);
        }
        return data;
    }

    
    /// <summary>
    /// Raw payload bytes are copied unchanged, starting at offset 10.
    /// </summary>
    public static byte[] GetData(PayloadHead message, byte[] payload)
    {
        ushort size = 8;
        if (payload != null)
        {
            ushort payload_size = (ushort)payload.Length;
            size += payload_size;
        }
        byte[] data = new byte[size + 2];
        AddBuff(data, GetBytes(size), 0);
        AddBuff(data, GetBytes(message.userid), 2);
        AddBuff(data, GetBytes(message.gameid), (2 + 4));
        AddBuff(data, GetBytes(message.cmd), 8);
        if (payload != null)
        {
            Array.Copy(payload,0, data, 10 , payload.Length);
        }
        return data;
    }

    private static void AddBuff(byte[] data, byte[] soure, int offset)
    {
        Array.Copy(soure, 0, data, offset, soure.Length);
    }

    /// <summary>
    /// GetBytes(258) returns 00 00 01 02; the ushort overload gives two bytes, so (ushort)10
    /// becomes 00 0A.
    /// </summary>
    public static byte[] GetBytes(int i)
    {
        var b = BitConverter.GetBytes(i);
        if (BitConverter.IsLittleEndian)
        {
            Array.Reverse(b);
        }
        return b;
    }

    public static byte[] GetBytes(ushort i)
    {
        var b = BitConverter.GetBytes(i);
        if (BitConverter.IsLittleEndian)
        {
            Array.Reverse(b);
        }
        return b;
    }

    /// <summary>
    /// Scales by 0.001, so 1500 becomes 1.5.
    /// </summary>
    internal static float GetTime(int p)
    {
        return (p * 0.001f);
    }
}
