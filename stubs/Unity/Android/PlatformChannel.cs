// Stand-in for the platform plug-ins, the Java classes com.brabenor.platform.* (one per channel;
// this one class answers for every channel name). It keeps every request it is given and answers
// the way a plug-in does, through UnitySendMessage: InitApp → OnInitOver; GetConfig returns the
// feature config from a setting file (standin/platform.json beside the program, or the one
// ConfigPath names; AcountType included);
// Login → OnLogin with a token made from the request; PayPrepare returns {Pay_Str, Pay_EX,
// pay_type}. There is no store behind Pay: it answers OnPayOver unpaid (pay cancelled), and only a
// test's own call to SetPaid may make it answer paid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MiniJSON;
using UnityEngine;

namespace JavaStandIn
{
    [JavaClass("com.brabenor.platform.*")]
    public sealed class PlatformChannel
    {
        const int Result_Ok = 1;
        const int Result_Pay_Cancel = 5;

        public static string ConfigPath = Path.Combine(AppContext.BaseDirectory, "standin", "platform.json");
        public static PlatformChannel Current { get; private set; }
        static bool paid;

        public readonly string ClassName;
        public readonly List<KeyValuePair<string, string>> Requests = new List<KeyValuePair<string, string>>();
        string game_object;

        public PlatformChannel(string class_name)
        {
            ClassName = class_name;
            Current = this;
        }

        /// <summary>Only a test calls this: the next payments answer paid.</summary>
        public static void SetPaid(bool value)
        {
            paid = value;
        }

        void Keep(string method, string json)
        {
            Requests.Add(new KeyValuePair<string, string>(method, json));
            Debug.Log("[java] " + ClassName + "." + method + " " + json);
        }

        void Answer(string method, Dictionary<string, object> reply)
        {
            UnityPlayer.UnitySendMessage(game_object, method, reply == null ? "" : Json.Serialize(reply));
        }

        public void InitApp(object activity, string json, string gameobject)
        {
            game_object = gameobject;
            Keep("InitApp", json);
            Answer("OnInitOver", null);
        }

        public string GetConfig()
        {
            return File.ReadAllText(ConfigPath);
        }

        public void Login(string json)
        {
            Keep("Login", json);
            Dictionary<string, object> request = (Dictionary<string, object>)Json.Deserialize(json);
            string login_type = Convert.ToString(request["Login_Type"]);
            string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(ClassName + "|" + login_type + "|" + request["Platform"]));
            Answer("OnLogin", new Dictionary<string, object>
            {
                { "result", Result_Ok }, { "msg", "" }, { "token", token }, { "sugg_nick", "" }, { "login_type", login_type }
            });
        }

        public string PayPrepare(string json)
        {
            Keep("PayPrepare", json);
            Dictionary<string, object> request = (Dictionary<string, object>)Json.Deserialize(json);
            return Json.Serialize(new Dictionary<string, object>
            {
                { "Pay_Str", "prepare-" + request["Product_ID"] }, { "Pay_EX", "" }, { "pay_type", Convert.ToString(request["Pay_Type"]) }
            });
        }

        public void Pay(string json)
        {
            Keep("Pay", json);
            Dictionary<string, object> request = (Dictionary<string, object>)Json.Deserialize(json);
            Answer("OnPayOver", new Dictionary<string, object>
            {
                { "result", paid ? Result_Ok : Result_Pay_Cancel }, { "msg", paid ? "" : "pay cancelled" },
                { "receipt", paid ? "receipt-" + request["Order_ID"] : "" }, { "pay_type", Convert.ToString(request["Pay_Type"]) }
            });
        }

        public void Logout(string json)
        {
            Keep("Logout", json);
        }

        public void Exit(string json)
        {
            Keep("Exit", json);
        }

        public void Quit(string json)
        {
            Keep("Quit", json);
        }

        public void MoreGame(string json)
        {
            Keep("MoreGame", json);
        }

        public void SetUserData(string json)
        {
            Keep("SetUserData", json);
        }

        public string GetUserData(string json)
        {
            Keep("GetUserData", json);
            return "";
        }

        public void Event(string json)
        {
            Keep("Event", json);
        }
    }
}
