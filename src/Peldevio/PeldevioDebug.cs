/*
 * Static logging and assertion helpers: Detail, Log, Warning, Error and Fatal forward to LogUtils
 * with their own level, and the application receives the text by subscribing to the OnLog event.
 * The Assert overloads throw a plain System.Exception, with or without a message, when the
 * condition is false.
 */
using System;

namespace Peldevio
{
    public class PeldevioDebug
    {
        public delegate void OnLogHandler(ELogLevel Level, string Scope, string Text);
        /// <summary>
        /// Static, so one set of subscribers receives logs from every scope; a subscriber stays
        /// attached until it is removed.
        /// </summary>
        public static event OnLogHandler OnLog = null;

        public PeldevioDebug() { }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                // A failed assertion surfaces as a base System.Exception with no message.
                throw new Exception();
            }
        }

        public static void Assert(bool condition, string Text)
        {
            if (!condition)
            {
                throw new Exception(Text);
            }
        }

        /// <summary>
        /// Every log call invokes OnLog when a handler is attached; otherwise the call does
        /// nothing.
        /// </summary>
        public static void LogUtils(ELogLevel Level, string Scope, string Text)
        {
            OnLog?.Invoke(Level, Scope, Text);
        }

        public static void Detail(string Scope, string Text)
        {
            LogUtils(ELogLevel.ELL_DETAIL, Scope, Text);
        }

        public static void Log(string Scope, string Text)
        {
            LogUtils(ELogLevel.ELL_LOG, Scope, Text);
        }

        public static void Warning(string Scope, string Text)
        {
            LogUtils(ELogLevel.ELL_WARNING, Scope, Text);
        }

        public static void Error(string Scope, string Text)
        {
            LogUtils(ELogLevel.ELL_ERROR, Scope, Text);
        }

        public static void Fatal(string Scope, string Text)
        {
            LogUtils(ELogLevel.ELL_FATAL, Scope, Text);
        }

    }
}
