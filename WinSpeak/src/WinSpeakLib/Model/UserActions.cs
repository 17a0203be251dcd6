/*
 * A record of one user action with its type, time and user, and a list type for collecting them.
 */
using System;
using System.Collections.Generic;

namespace WinSpeakLib.Model
{
    public class UserAction
    {
        public UserActionType ActionType { get; set; }
        public DateTime Timestamp { get; set; }
        public string Username { get; set; }
    }

    public class UserActions : List<UserAction>
    {
    }
}
