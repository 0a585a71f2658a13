/*
 * Holds one error with its source, code, resource id, short text, capture time and stack trace.
 * The id built from source and code is the key for looking up a localized full message, and
 * ToString falls back to the id plus the short text when there is none. ConvertFrom and
 * TryConvertFrom choose a converter by the input's runtime type, then replace the converted
 * error's trace with one that starts at their caller.
 */
using IAStorViewModel.L10N;
using System;
using System.Diagnostics;
using System.Globalization;

namespace IAStorViewModel.Errors
{
    public class RstError
    {
        public DateTime Time
        {
            get;
            private set;
        }

        public string Id
        {
            get;
            private set;
        }

        public string ShortMessage
        {
            get;
            private set;
        }

        public string Source
        {
            get;
            private set;
        }

        public uint ErrorCode
        {
            get;
            private set;
        }

        public StackTrace ErrorStackTrace
        {
            get;
            private set;
        }

        public string FullMessage
        {
            get
            {
                // Returns null when the resource is missing or is not a string.
                return IAStorViewModel.L10N.IAStorViewModel.ResourceManager.GetObject(Id) as string;
            }
        }

        private const string DefaultSourceString = "RST";

        /// <summary>
        /// Captures the current stack trace and the local time at construction.
        /// </summary>
        public RstError(string source, uint errorCode, string shortSummary)
            : this(source, errorCode, RstError.CreateId(source, errorCode),
            shortSummary, new StackTrace(), DateTime.Now)
        {
        }

        public RstError(string source, uint errorCode, string id, string shortMessage, StackTrace stackTrace, DateTime time)
        {
            this.Source = source;
            this.ErrorCode = errorCode;
            this.Id = id;
            this.ShortMessage = shortMessage;
            this.ErrorStackTrace = stackTrace;
            this.Time = time;
        }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(FullMessage))
            {
                return string.Format(CultureInfo.CurrentUICulture, "{0}: {1}", Id, this.ShortMessage);
            }
            return this.FullMessage;
        }

        public static RstError ConvertFrom(object input)
        {
            // Skipping one frame starts the trace at the caller of ConvertFrom instead of inside
            // the code that builds the error.
            StackTrace stackTrace = new StackTrace(1);
            IErrorConverter converter = ErrorConverterFactory.GetConverterFromObject(input);
            if (converter == null)
            {
                throw new ArgumentException(string.Format("Could not find suitable converter to make RstError from {0}", input.GetType().Name));
            }
            RstError error = converter.Convert(input);
            // Overwrites the trace the constructor captured during conversion.
            error.ErrorStackTrace = stackTrace;
            return error;
        }

        public static bool TryConvertFrom(object input, out RstError output)
        {
            output = null;
            StackTrace stackTrace = new StackTrace(1);
            IErrorConverter converter = ErrorConverterFactory.GetConverterFromObject(input);
            if (converter == null)
            {
                return false;
            }
            if (!converter.TryConvert(input, out output))
            {
                return false;
            }
            output.ErrorStackTrace = stackTrace;
            return true;
        }

        private static string CreateId(string source, uint errorCode)
        {
            // Pads the code to eight uppercase hex digits, so source DRV with code 31 gives
            // DRV_0x0000001F.
            return string.Format("{0}_0x{1:X8}", source, errorCode);
        }
    }
}
