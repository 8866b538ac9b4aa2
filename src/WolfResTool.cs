/*
 * Builds resource names for sounds, sprites and head icons. GetEventSound fills an array sized for
 * the player sounds plus one event sound. AddPlayerSound writes the player entries into that array
 * and returns the next free offset. SetTexture reads the "D:n" and "U:url" icon strings that
 * GetSelectableIcons produces.
 */
using com.telsaren.wolf;
using com.brabenor.tool;
using com.brabenor.ui;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class WolfResTool {
    public static int Max_Icon = 12;
    /// <summary>
    /// Writes one entry per index, starting at offset, into a caller-sized array. Example: offset 0
    /// with {2,5} writes "Player_2" and "Player_5" and returns 2. A null or empty index writes
    /// nothing and returns offset unchanged.
    /// </summary>
    public static int AddPlayerSound(string[] res, int[] index, int offset) {
        if (index != null && index.Length > 0) {
            for (int k = 0; k < index.Length; k++) {
                res[offset] = GetPlayerSound(index[k]);
                Debug.Log("Offset:" + offset + "   " + res[offset]);
                offset++;
            }
        }
        return offset;
    }
    public static string[] GetEventSound(ChangeEvent evt, int[] index) {
        string[] sounds = null;
        int offset = 0;
        switch (evt) {
            case ChangeEvent.Dead:
                sounds = new string[1];
                sounds[offset++] = "Event_Dead";
                break;
            case ChangeEvent.Appointment:
            case ChangeEvent.Appointment_Transfer:
                // With indexes, e.g. {3}, the result is ["Player_3", "Event_Appointment"]. With no
                // indexes there is only the "Event_Appointment_None" entry.
                if (index != null && index.Length > 0) {
                    sounds = new string[index != null ? index.Length + 1 : 1];
                    offset = AddPlayerSound(sounds, index, offset);
                    sounds[offset++] = "Event_Appointment";
                } else {
                    sounds = new string[1];
                    sounds[offset++] = "Event_Appointment_None";
                }
                break;
            case ChangeEvent.Appointment_Waiver:
                sounds = new string[1];
                sounds[offset++] = "Event_Appointment_Waiver";
                break;
            case ChangeEvent.Hunter:
                // A null index gives a one-slot array holding just "Event_Hunter", because
                // AddPlayerSound then writes nothing.
                sounds = new string[index != null ? index.Length + 1 : 1];
                offset = AddPlayerSound(sounds, index, offset);
                sounds[offset++] = "Event_Hunter";
                break;
            case ChangeEvent.Voted:
                sounds = new string[index != null ? index.Length + 1 : 1];
                offset = AddPlayerSound(sounds, index, offset);
                sounds[offset++] = "Event_Voted";
                break;
            case ChangeEvent.Suicide:
                sounds = new string[1];
                sounds[offset++] = "Event_Suicide";
                break;
            default:
                sounds = new string[1];
                sounds[offset++] = "Event_Default";
                break;
        }
        return sounds;
    }

    public static string GetPlayerSound(int p) {
        return "Player_" + p;
    }
    public static string GetSpriteIdentify(WolfPlayer.Role role) {
        return "Sprite_Identify_" + role.ToString();
    }

    internal static string GetSpriteIndex(int index) {
        // Positions are shown one-based: index 0 gives "Player_Index_1".
        return "Player_Index_" + (index + 1);
    }

    internal static string GetSpriteSubState(WolfPlayer.SubState state) {
        return "State_Sub_" + state;
    }
    internal static string GetSpriteDead(WolfPlayer.State state) {
        return "State_Dead_" + state;
    }

    private static string GetIcon(int index) {
        // Indexes at or above Max_Icon fall back to 0. Files are numbered from 1, so 0 gives
        // "createrole_touxiang_1" and 11 gives "createrole_touxiang_12".
        if (index >= Max_Icon) {
            index = 0;
        }
        return "Head/createrole_touxiang_" + (1 + index);
    }
    internal static void SetTexture(UITexture tex_icon, string icon) {
        // The default texture is set first. It stays when the icon is empty, has no prefix before
        // ':', or has a prefix other than D or U.
        tex_icon.mainTexture = DataManager.Get<Texture2D>("default_texture");
        if (!string.IsNullOrEmpty(icon)) {
            int index = icon.IndexOf(":");
            if (index > 0) {
                string type = icon.Substring(0, index);
                string value = icon.Substring(index + 1, icon.Length - index - 1);
                if (type == "D") {
                    // The value has to be numeric, or int.Parse throws.
                    int avata = int.Parse(value);
                    tex_icon.mainTexture = Resources.Load<Texture>(GetIcon(avata));
                } else if (type == "U") {
                    Debug.Log("Set Icon:" + value);
                    // URL icons are passed to UITool.RequestTexture together with the shared
                    // "resource_cache" ResourceCache.
                    UITool.RequestTexture(tex_icon, value, DataManager.Get<ResourceCache>("resource_cache"));
                }
            }
        }
    }

    internal static string[] GetPlayerSounds(int[] indexs) {
        // Returns null rather than an empty array when there are no indexes.
        if (indexs == null || indexs.Length == 0) {
            return null;
        }
        string[] sounds = new string[indexs.Length];
        AddPlayerSound(sounds, indexs, 0);
        return sounds;
    }

    /// <summary>
    /// Non-empty URLs come first as "U:" entries, followed by the built-in icons "D:0" to "D:11".
    /// One URL therefore gives 13 entries.
    /// </summary>
    internal static string[] GetSelectableIcons(params string[] urls) {
        List<string> list = new List<string>();
        for (int i = 0; i < urls.Length; i++) {
            if (!string.IsNullOrEmpty(urls[i])) {
                list.Add("U:" + urls[i]);
            }
        }
        for (int i = 0; i < Max_Icon; i++) {
            list.Add("D:" + i);
        }
        return list.ToArray();
    }
}
