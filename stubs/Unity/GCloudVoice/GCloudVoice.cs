// Stand-in for the GCloudVoice SDK (namespace gcloud_voice; GCloudVoiceRole, GCloudVoiceMode and
// GCloudVoiceErr are the project's own, in gcloud_voice/GCloudVoiceWrap.cs). There is no voice
// server: each call returns success and its completion event fires on the next Poll. The
// microphone and speaker are devices: the stand-in keeps their open or closed state. As in a real
// voice room, a room counts as joined once its join completes, the microphone and speaker open only
// in a joined room, and quitting the last room closes them. Compiled with the project because it
// uses those enums.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace gcloud_voice
{
    public abstract class IGCloudVoice
    {
        public enum GCloudVoiceCompleteCode
        {
            GV_ON_JOINROOM_SUCC = 1,
            GV_ON_JOINROOM_TIMEOUT,
            GV_ON_JOINROOM_SVR_ERR,
            GV_ON_JOINROOM_UNKNOWN,
            GV_ON_NET_ERR,
            GV_ON_QUITROOM_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_TIMEOUT,
            GV_ON_MESSAGE_KEY_APPLIED_SVR_ERR,
            GV_ON_MESSAGE_KEY_APPLIED_UNKNOWN,
            GV_ON_UPLOAD_RECORD_DONE,
            GV_ON_UPLOAD_RECORD_ERROR,
            GV_ON_DOWNLOAD_RECORD_DONE,
            GV_ON_DOWNLOAD_RECORD_ERROR,
            GV_ON_STT_SUCC,
            GV_ON_STT_TIMEOUT,
            GV_ON_STT_APIERR,
            GV_ON_RSTT_SUCC,
            GV_ON_RSTT_TIMEOUT,
            GV_ON_RSTT_APIERR,
            GV_ON_PLAYFILE_DONE
        }

        public delegate void JoinRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void QuitRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void MemberVoiceHandler(int[] members, int count);
        public delegate void ApplyMessageKeyCompleteHandler(GCloudVoiceCompleteCode code);
        public delegate void UploadReccordFileCompleteHandler(GCloudVoiceCompleteCode code, string filepath, string fileid);
        public delegate void DownloadRecordFileCompleteHandler(GCloudVoiceCompleteCode code, string filepath, string fileid);
        public delegate void PlayRecordFilCompleteHandler(GCloudVoiceCompleteCode code, string filepath);

        public abstract event JoinRoomCompleteHandler OnJoinRoomComplete;
        public abstract event QuitRoomCompleteHandler OnQuitRoomComplete;
        public abstract event MemberVoiceHandler OnMemberVoice;
        public abstract event ApplyMessageKeyCompleteHandler OnApplyMessageKeyComplete;
        public abstract event UploadReccordFileCompleteHandler OnUploadReccordFileComplete;
        public abstract event DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;
        public abstract event PlayRecordFilCompleteHandler OnPlayRecordFilComplete;

        public abstract int SetAppInfo(string appID, string appKey, string openID);
        public abstract int Init();
        public abstract int SetMode(GCloudVoiceMode mode);
        public abstract int Poll();
        public abstract int Pause();
        public abstract int Resume();
        public abstract int JoinTeamRoom(string roomName, int msTimeout);
        public abstract int QuitRoom(string roomName, int msTimeout);
        public abstract int OpenMic();
        public abstract int CloseMic();
        public abstract int OpenSpeaker();
        public abstract int CloseSpeaker();
        public abstract int ApplyMessageKey(int msTimeout);
        public abstract int SetSpeakerVolume(int vol);
        public abstract int StartRecording(string filePath);
        public abstract int StopRecording();
        public abstract int UploadRecordedFile(string filePath, int msTimeout);
        public abstract int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout);
        public abstract int PlayRecordedFile(string downloadFilePath);
        public abstract int StopPlayFile();
        public abstract int GetFileParam(string filepath, int[] bytes, float[] seconds);
        public abstract int EnableLog(bool enable);
    }

    public static class GCloudVoice
    {
        static VoiceEngine engine;

        public static IGCloudVoice GetEngine()
        {
            return engine ?? (engine = new VoiceEngine());
        }

        /// <summary>The device state: rooms joined, microphone and speaker.</summary>
        public static VoiceEngine Engine
        {
            get { return (VoiceEngine)GetEngine(); }
        }
    }

    public sealed class VoiceEngine : IGCloudVoice
    {
        readonly Queue<Action> completions = new Queue<Action>();
        readonly Dictionary<string, string> uploads = new Dictionary<string, string>();

        public readonly List<string> Rooms = new List<string>();
        public bool MicOpen { get; private set; }
        public bool SpeakerOpen { get; private set; }
        public GCloudVoiceMode Mode { get; private set; }
        public bool Paused { get; private set; }
        public string OpenID { get; private set; }
        public int SpeakerVolume { get; private set; }

        public override event JoinRoomCompleteHandler OnJoinRoomComplete;
        public override event QuitRoomCompleteHandler OnQuitRoomComplete;
        /// <summary>
        /// No other member ever speaks here, so OnMemberVoice is never raised.
        /// </summary>
        public override event MemberVoiceHandler OnMemberVoice;
        public override event ApplyMessageKeyCompleteHandler OnApplyMessageKeyComplete;
        public override event UploadReccordFileCompleteHandler OnUploadReccordFileComplete;
        public override event DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;
        public override event PlayRecordFilCompleteHandler OnPlayRecordFilComplete;

        int Log(string what)
        {
            Debug.Log("[gvoice] " + what);
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        public override int SetAppInfo(string appID, string appKey, string openID)
        {
            OpenID = openID;
            return Log("app " + appID + " user " + openID);
        }

        /// <summary>A new session: no rooms joined, microphone and speaker off.</summary>
        public override int Init()
        {
            Rooms.Clear();
            MicOpen = false;
            SpeakerOpen = false;
            return Log("init");
        }

        public override int SetMode(GCloudVoiceMode mode)
        {
            Mode = mode;
            return Log("mode " + mode);
        }

        /// <summary>Fires the completion events of the calls made since the last Poll.</summary>
        public override int Poll()
        {
            while (completions.Count > 0)
            {
                completions.Dequeue()();
            }
            return 0;
        }

        public override int Pause()
        {
            Paused = true;
            return Log("pause");
        }

        public override int Resume()
        {
            Paused = false;
            return Log("resume");
        }

        /// <summary>
        /// msTimeout is ignored and the join never fails or times out; the member id handed to
        /// OnJoinRoomComplete is the room's position in Rooms, not an id given out by a server.
        /// </summary>
        public override int JoinTeamRoom(string roomName, int msTimeout)
        {
            completions.Enqueue(() =>
            {
                if (!Rooms.Contains(roomName))
                {
                    Rooms.Add(roomName);
                }
                OnJoinRoomComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC, roomName, Rooms.IndexOf(roomName));
            });
            return Log("join " + roomName);
        }

        public override int QuitRoom(string roomName, int msTimeout)
        {
            Rooms.Remove(roomName);
            if (Rooms.Count == 0)
            {
                MicOpen = false;
                SpeakerOpen = false;
            }
            completions.Enqueue(() => OnQuitRoomComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC, roomName, 0));
            return Log("quit " + roomName);
        }

        public override int OpenMic()
        {
            if (Rooms.Count == 0)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_REALTIME_STATE_ERR;
            }
            MicOpen = true;
            return Log("mic on");
        }

        public override int CloseMic()
        {
            MicOpen = false;
            return Log("mic off");
        }

        public override int OpenSpeaker()
        {
            if (Rooms.Count == 0)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_REALTIME_STATE_ERR;
            }
            SpeakerOpen = true;
            return Log("speaker on");
        }

        public override int CloseSpeaker()
        {
            SpeakerOpen = false;
            return Log("speaker off");
        }

        public override int ApplyMessageKey(int msTimeout)
        {
            completions.Enqueue(() => OnApplyMessageKeyComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_MESSAGE_KEY_APPLIED_SUCC));
            return Log("message key");
        }

        public override int SetSpeakerVolume(int vol)
        {
            SpeakerVolume = vol;
            return 0;
        }

        /// <summary>
        /// Writes an empty file instead of recording the microphone, so a later upload and download
        /// copy zero bytes.
        /// </summary>
        public override int StartRecording(string filePath)
        {
            File.WriteAllBytes(filePath, new byte[0]);
            return Log("record " + filePath);
        }

        public override int StopRecording()
        {
            return Log("record stop");
        }

        /// <summary>
        /// The file id is a fresh GUID that only this engine object can resolve through uploads;
        /// nothing leaves the process.
        /// </summary>
        public override int UploadRecordedFile(string filePath, int msTimeout)
        {
            string fileid = Guid.NewGuid().ToString("N");
            uploads[fileid] = filePath;
            completions.Enqueue(() => OnUploadReccordFileComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_DONE, filePath, fileid));
            return Log("upload " + filePath);
        }

        /// <summary>
        /// An id not uploaded through this engine, such as one from another player or an earlier
        /// run, gives GV_ON_DOWNLOAD_RECORD_ERROR here, where the SDK fetches the file from its
        /// server.
        /// </summary>
        public override int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout)
        {
            string source;
            bool known = uploads.TryGetValue(fileID, out source);
            if (known)
            {
                File.Copy(source, downloadFilePath, true);
            }
            completions.Enqueue(() => OnDownloadRecordFileComplete?.Invoke(known ? GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_DONE : GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_ERROR, downloadFilePath, fileID));
            return Log("download " + fileID);
        }

        /// <summary>
        /// No sound plays: the done event fires at the next Poll however long the file is, and
        /// StopPlayFile does nothing to cancel it.
        /// </summary>
        public override int PlayRecordedFile(string downloadFilePath)
        {
            completions.Enqueue(() => OnPlayRecordFilComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_PLAYFILE_DONE, downloadFilePath));
            return Log("play " + downloadFilePath);
        }

        public override int StopPlayFile()
        {
            return 0;
        }

        /// <summary>
        /// The duration is always 0 here, where the SDK reports the recording's length in seconds;
        /// the size is the file's actual byte count, or 0 when the file is missing.
        /// </summary>
        public override int GetFileParam(string filepath, int[] bytes, float[] seconds)
        {
            bytes[0] = File.Exists(filepath) ? (int)new FileInfo(filepath).Length : 0;
            seconds[0] = 0f;
            return 0;
        }

        public override int EnableLog(bool enable)
        {
            return 0;
        }
    }
}
