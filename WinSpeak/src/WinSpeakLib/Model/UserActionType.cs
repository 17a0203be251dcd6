/*
 * Names the kinds of user action: session start and end, recording, each text step, and publishing
 * as text or audio.
 */
using Newtonsoft.Json;
using WinSpeak;

namespace WinSpeakLib.Model
{
    public enum UserActionType
    {
        Start,
        End,
        Record,
        Extract,
        Improve,
        Translate,
        Summarize,
        GenerateTitle,
        GenerateBulletPoints,
        GenerateDocument,
        PublishAsText,
        PublishAsAudio,
    }
}
