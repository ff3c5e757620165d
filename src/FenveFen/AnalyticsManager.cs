/*
 * Sends one analytics event to Google Analytics and to Unity Analytics, each with its own mapping
 * of event type and message. LogEvent is the entry point: it appends the game-mode suffix to
 * screen names, writes a debug line, then calls each sink method in turn. Google events become a
 * category and action pair and are sent only when both are non-empty. Unity events become a name
 * with a parameter dictionary, and LevelComplete messages are parsed into typed key and value
 * pairs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FenveFen
{
    public static class AnalyticsManager 
    {
        const int event_name_limit = 40;

        static void LogFirebaseEvent(AnalyticsEvents _event, string _message)
        {
        }        

        static void LogGoogleAnalyticsEvent(AnalyticsEvents _event, string _message)
        {
            // Without a Google Analytics instance nothing is sent to it.
            if (GoogleAnalytics.Instance != null)
            {
                string google_category = null;
                string google_action = null;
                // The label stays empty and the value 0 for every event sent from here.
                string google_label = string.Empty;
                int google_value = 0;

                switch (_event)
                {                    
                    case AnalyticsEvents.LogScreen:
                        {
                            // LogScreen leaves the category null, so no LogEvent call follows this
                            // screen call.
                            GoogleAnalytics.Instance.LogScreen(_message);
                        }
                        break;
                    case AnalyticsEvents.Custom:
                        {
                            google_category = _event.ToString();
                            google_action = _message;
                        }
                        break;
                    case AnalyticsEvents.StartApplication:
                    case AnalyticsEvents.CloseApplication:
                        {
                            // Start and close events use the enum name as both category and
                            // action.
                            google_category = _event.ToString();
                            google_action = _event.ToString();
                        }
                        break;
                    case AnalyticsEvents.OpenPub:
                        {
                            google_category = "Promo";
                            google_action = "OpenURL " + PromoPlugin.ServiceUtils.GetPlatformName(-1) + ": MoreGames";
                        }
                        break;
                    case AnalyticsEvents.OpenPromo:
                        {
                            google_category = "Promo";
                            google_action = "OpenURL " + PromoPlugin.ServiceUtils.GetPlatformName(-1) + ": " + _message;
                        }
                        break;
                    case AnalyticsEvents.LevelComplete:
                        {
                            google_category = "LevelComplete";
                            google_action = _message;
                        }
                        break;
                }

                // Enum values without a case, or a Custom or LevelComplete event with an empty
                // message, leave a field empty and send nothing.
                if(!string.IsNullOrEmpty(google_category) && !string.IsNullOrEmpty(google_action))
                {
                    GoogleAnalytics.Instance.LogEvent(google_category, google_action, google_label, google_value);
                }                
            }
        }

        static void LogUnityEvent(AnalyticsEvents _event, string _message)
        {
            Dictionary<string, object> event_params = new Dictionary<string, object>();
            string unity_event_name = null;
            switch (_event)
            {
                case AnalyticsEvents.LogScreen:
                    {
                        unity_event_name = _event.ToString();
                        event_params.Add("screen", _message);
                    }
                    break;
                case AnalyticsEvents.Custom:
                    {
                        unity_event_name = _event.ToString();
                        event_params.Add("message", _message);
                    }
                    break;
                case AnalyticsEvents.StartApplication:
                case AnalyticsEvents.CloseApplication:
                    {
                        unity_event_name = _event.ToString();
                    }
                    break;
                case AnalyticsEvents.OpenPub:
                    {
                        unity_event_name = "Promo";
                        // The key carries the platform name, and the message becomes its value.
                        event_params.Add("MoreGames " + PromoPlugin.ServiceUtils.GetPlatformName(-1), _message);
                    }
                    break;
                case AnalyticsEvents.OpenPromo:
                    {
                        unity_event_name = "Promo";
                        event_params.Add("OpenURL " + PromoPlugin.ServiceUtils.GetPlatformName(-1), _message);
                    }
                    break;
                case AnalyticsEvents.LevelComplete:
                    {
                        unity_event_name = _event.ToString();

                        // парсим параметры для lvl_up
                        string[] args = _message.Split(';');
                        // For example, "score:12;time:3.5;mode:easy" gives score 12f, time 3.5f
                        // and mode "easy"; empty pieces from doubled or trailing semicolons are
                        // skipped.
                        foreach (string str_param in args)
                        {
                            if (!string.IsNullOrEmpty(str_param))
                            {
                                int colon_index = str_param.IndexOf(':');
                                // A colon in first or last place skips the piece, so "a:" and ":5"
                                // are dropped; only the first colon splits, so "k:a:b" gives key k
                                // and value "a:b".
                                if (colon_index > 0 && colon_index < str_param.Length - 1)
                                {
                                    string key = str_param.Substring(0, colon_index);
                                    string str_value = str_param.Substring(colon_index + 1);
                                    object value;

                                    // определяем flot/ing/string
                                    float float_value = 0.0f;
                                    int int_value = 0;
                                    // Float is tried first with the invariant culture, so whole
                                    // numbers such as "12" are stored as float 12, and
                                    // AllowThousands turns "1,500" into 1500; the int branch is
                                    // reached only by text this parse rejects.
                                    if (float.TryParse(str_value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float_value))
                                    {
                                        value = float_value;
                                        LogMessage(unity_event_name + " param " + key + " is float");
                                    }
                                    else if (int.TryParse(str_value, out int_value))
                                    {
                                        value = int_value;
                                        LogMessage(unity_event_name + " param " + key + " is int");
                                    }
                                    else
                                    {
                                        value = str_value;
                                        LogMessage(unity_event_name + " param " + key + " is string");
                                    }

                                    // Dictionary.Add throws on a repeated key, so "k:1;k:2" raises
                                    // an ArgumentException.
                                    event_params.Add(key, value);
                                }
                            }
                        }
                    }
                    break;
            }

            // Enum values without a case leave the name null, and no Unity event is sent.
            if (!string.IsNullOrEmpty(unity_event_name))
            {
                UnityEngine.Analytics.Analytics.CustomEvent(unity_event_name, event_params);
            }
        }

        public static void LogEvent(AnalyticsEvents _event, string _message = "")
        {
            if (_event == AnalyticsEvents.LogScreen)
            {
                // Only screen names get the game-mode suffix, before any sink sees the message.
                _message += GetGameMode();
            }
            LogMessage("LogEvent ( " + _event + ", " + _message + " )");

            LogGoogleAnalyticsEvent(_event, _message);
            LogFirebaseEvent(_event, _message);
            LogUnityEvent(_event, _message);
        }

        /// <summary>
        /// Returns "_" plus the level when the level is positive, so 3 would give "_3"; level
        /// starts at 0 here, so the result is empty.
        /// </summary>
        public static string GetGameMode()
        {
            string game_mode = string.Empty;
            int level = 0;
            if (level > 0)
            {
                game_mode = "_" + level;
            }

            return game_mode;
        }

        static void LogMessage(string message, bool error = false)
        {
            message = "AnalyticsManager :: " + message;

            // Errors are always logged; other messages are logged only when the project setting
            // analytics_manager_debug is on.
            if (error)
            {
                Debug.LogError(message);
            }
            else if (ProjectSettingsManager.settings.analytics_manager_debug)
            {
                Debug.Log(message);
            }
        }
    }
}
