/*
 * Holds one set of device settings, each starting at an Init value of -1 that marks it as not yet
 * set, with helpers to list an enum's values other than Init and to turn a numeric string into a
 * member.
 */
using System;

namespace TORRIVAN
{
    internal class ConnectBoxSettings
    {
        internal enum AlarmLevel { Init = -1, LowLevel, ImportantAlarm, UrgentAlarm }
        internal enum FlarmErrorBehaviour { Init = -1, WaitForFlarm, AutomaticalFlash }
        internal enum FlashDurationStrobe { Init = -1, ShortFlashDuration, MidFlashDuration, HighFlashDuration}
        internal enum FlashFrequency { Init = -1, LowFrequency, MidFrequency, HighFrequency}
        internal enum StatusLed { Init = -1, Yes, No}
        internal enum StrobePosition { Init = -1, Top, Bottom}

        public string deviceVersion = "";
        public AlarmLevel alarmLevel = AlarmLevel.Init;
        public StatusLed statusLed = StatusLed.Init;
        public FlashFrequency flashFrequency = FlashFrequency.Init;
        public FlarmErrorBehaviour flarmErrorBehaviour = FlarmErrorBehaviour.Init;
        public FlashDurationStrobe flashduration = FlashDurationStrobe.Init;
        public StrobePosition strobePosition = StrobePosition.Init;


        /// <summary>
        /// Relies on each enum having one negative member, Init, and the rest numbered from 0
        /// without gaps, because values are placed by their number; StatusLed gives an array of
        /// two, [Yes, No].
        /// </summary>
        internal static T[] getValuesWithoutInit<T>() where T : Enum
        {
            var count = Enum.GetNames(typeof(T)).Length;
            var result = new T[count-1];

            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (Convert.ToInt32(value) > -1)
                    result[Convert.ToInt32(value)] = value;

            }

            return result;
        }

        /// <summary>
        /// A number not defined in T, or a null string, yields Init, while non-numeric text makes
        /// int.Parse throw. For StrobePosition, "1" gives Bottom and "7" gives Init.
        /// </summary>
        internal static T Parse<T>(string toParse) where T : struct
        {
            int number = -1;
            if (toParse != null)
                number = int.Parse(toParse);
            
            if (toParse != null && Enum.IsDefined(typeof(T), number))
            {
                if (Enum.TryParse(number.ToString(), out T result))
                {
                    return result;
                }
            }
            // Enum.TryParse accepts numeric text, so this yields the value -1, which is Init in
            // each enum here.
            Enum.TryParse("-1", out T init);
            return init;
        }
    }
}
