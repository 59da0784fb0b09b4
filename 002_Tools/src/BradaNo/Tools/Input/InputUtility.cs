using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using UnityEngine;
using BradaNo.Tools.Input.Unity;
using BradaNo.Tools.Input.XInput;

namespace BradaNo.Tools.Input
{
    /// <summary>
    /// This utility class provides functions for working with joysticks and input sources.
    /// </summary>
    public static class InputUtility
    {
        /// <summary>
        /// The format of an axis name. "{0}" is the joystick number (empty for any joystick), "{1}" is the axis name.
        /// </summary>
        private const string joystickNameTemplate = "Joy{0}Axis{1}";

        /// <summary>
        /// A read only collection of the connected joystick names.
        /// </summary>
        private static ReadOnlyCollection<string> connectedJoystickNames;

        /// <summary>
        /// The last time the joystick names were updated.
        /// </summary>
        private static int lastJoystickNameUpdate;

        /// <summary>
        /// Gets the input axis name for the specified axis and joystick.
        /// </summary>
        /// <param name="axis">the axis to name</param>
        /// <param name="joystickNumber">the joystick number, or null for any joystick</param>
        /// <returns>the axis name, or an empty string for an invalid joystick number</returns>
        public static string GetAxisName(Axis.Type axis, int? joystickNumber = null)
        {
            // Guard clause.
            if (joystickNumber != null && !ValidateJoystickNumber((int)joystickNumber))
            {
                UnityEngine.Debug.LogError("Invalid joystick number provided: " + joystickNumber + ". Valid range is 0-3.");
                return string.Empty;
            }

            // Insanely ugly, but there is no parseable pattern for sad axis names.
            string axisName;

            switch (axis)
            {
                case Axis.Type.AxisX: axisName = "X"; break; // "X" / 'X' = 88
                case Axis.Type.AxisY: axisName = "Y"; break; // "Y" / 'Y' = 89
                case Axis.Type.MouseHorizontal: return "Mouse Horizontal"; // no look up pattern for this, so we just return it directly.
                case Axis.Type.MouseVertical: return "Mouse Vertical"; // no look up pattern for this, so we just return it directly.
                case Axis.Type.MouseScrollwheel: return "Mouse Scrollwheel"; // no look up pattern for this, so we just return it directly.
                default: axisName = ((int) axis).ToString(); break;
            }

            string joystickNumberStr = string.Empty;

            if (joystickNumber != null)
            {
                joystickNumberStr = ((int) (joystickNumber + 1)).ToString(); // no pattern for 'any joystick', hence we check for null.
            }

            return string.Format(joystickNameTemplate, joystickNumberStr, axisName);
        }

        public static string ToAnyJoystickAxis(string axisName)
        {
            int axisStartIndex = axisName.IndexOf("Axis");
            return axisName.Substring(0, 3) + axisName.Substring(axisStartIndex, axisName.Length - axisStartIndex);
        }

        /// <summary>
        /// Gets the axis type which reflects the specified axis name.
        /// </summary>
        /// <param name="axisName"></param>
        /// <returns></returns>
        public static Axis.Type? GetAxisType(string axisName)
        {
            // Parse the string for an axis type.

            Axis.Type axisType = Axis.Type.AxisX;
            bool axisTypeFound =  EnumParseUtils<Enum>.TryParse(axisName, ref axisType);

            // Found axis type.
            if (axisTypeFound)
            {
                return axisType;
            }

            // Return null to denote failed attempt to retrieve axis type.
            return null;
        }

        /// <summary>
        /// Whether or not the specified key code is an 'any joystick' key code.
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public static bool IsAnyJoystickKey(KeyCode keyCode)
        {
            return (int)keyCode >= 330 && (int)keyCode < 350;
        }

        /// <summary>
        /// Whether or not the specified key code is a joystick key code.
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public static bool IsJoystickKey(KeyCode keyCode)
        {
            // Joystick key codes range from 330 to 429.
            return (int)keyCode >= 330 && (int)keyCode <= 429;
        }

        /// <summary>
        /// Maps an 'any joystick' key code (e.g. 'joystick button 0') to a specific joystick control (e.g. 'joystick 3 button 0').
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="joystickNumber"></param>
        /// <returns></returns>
        public static KeyCode ToSpecificJoystickKey(KeyCode keyCode, int joystickNumber)
        {
            // Cannot use invalid joysticks.
            if (!ValidateJoystickNumber(joystickNumber))
            {
                UnityEngine.Debug.LogError("Invalid joystick number provided: " + joystickNumber + ". Valid range is 0-3.");
                return KeyCode.None;
            }

            // Cannot convert non-joystick key codes.
            if (!IsAnyJoystickKey(keyCode))
            {
                UnityEngine.Debug.LogError("Invalid key provided: " + keyCode + ". Valid range is " + KeyCode.JoystickButton0 + "-" + KeyCode.JoystickButton19 + ".");
                return KeyCode.None;
            }

            int keyCodeNumber = (int)keyCode;

            // Starting index for all joystick keycodes.
            int anyJoystickKeyStart = (int)KeyCode.JoystickButton0;

            // Ending index for any joystick key codes.
            int anyJoystickKeyEnd = (int)KeyCode.Joystick1Button0;

            // Multiply the joystick number (1 to 4) by 20 ( = (350 - 330) ). So the range is from 350 to 429.
            int joystickNumberShift = (joystickNumber + 1) * (anyJoystickKeyEnd - anyJoystickKeyStart);

            // Shift the key code by joystick number ((.., 330, 331, 332, ...)) + (joystickNumber * 20).
            return (KeyCode)(keyCodeNumber + joystickNumberShift);
        }

        /// <summary>
        /// Converts a joystick key to the 'any controller' version if it is not already.
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public static KeyCode ToAnyJoystickKey(KeyCode keyCode)
        {
            // Step back one joystick (20 key codes) at a time until the key is in the 'any joystick' range.
            while (keyCode >= KeyCode.Joystick1Button0 && keyCode <= KeyCode.Joystick4Button19)
            {
                keyCode -= 20;
            }

            // Key codes outside the joystick-specific range are returned unchanged.
            return keyCode;
        }

        public static bool ValidateJoystickNumber(int joystickNumber)
        {
            return joystickNumber >= 0 && joystickNumber <= 3;
        }

        public static ReadOnlyCollection<string> ConnectedJoystickNames
        {
            get
            {
               if (connectedJoystickNames == null || UnityEngine.Time.frameCount > lastJoystickNameUpdate)
               {
                   lastJoystickNameUpdate = UnityEngine.Time.frameCount;
                   connectedJoystickNames = Array.AsReadOnly(UnityEngine.Input.GetJoystickNames());
               }

               return connectedJoystickNames;
            }
        }

        public static bool IsThisASonyGamepad(int joystickIndex)
        {
           if (joystickIndex < 0 || joystickIndex >= ConnectedJoystickNames.Count) return false;
           if (ConnectedJoystickNames[joystickIndex].Contains("Sony")) return true;
           return false;
        }

        public static bool IsThisASonyGamepad(InputSource source)
        {
           switch(source)
           {
               case InputSource.Writeable: return false;
               case InputSource.MouseAndKeyboard: return false;
               case InputSource.Joystick1: return IsThisASonyGamepad(0);
               case InputSource.Joystick2: return IsThisASonyGamepad(1);
               case InputSource.Joystick3: return IsThisASonyGamepad(2);
               case InputSource.Joystick4: return IsThisASonyGamepad(3);
               case InputSource.AllJoysticks: return false;
               default: return false;
           }
        }

        /// <summary>
        /// Attempts to parse the string for a float. Returns false and logs an error if it fails.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool ParseConfigFloat(string s, ref float? result)
        {
            // Try parse the string as a float
            float f = 0.0f;
            bool success = float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

            // Return true if it is a float
            if (success)
            {
                result = f;
                return true;
            }
            // Log an error and return false if it is not a float
            else
            {
                PDLogger.LogErrorFormat("Failed to parse float from string '{0}'", s);
                return false;
            }
        }

        /// <summary>
        /// Attempts to parse the string for a bool. Returns false and logs an error if it fails.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool ParseConfigBool(string s, ref bool? result)
        {
            // Try parse the string as a bool
            bool b = false;
            bool success = bool.TryParse(s, out b);

            // Return true if it is a bool
            if (success)
            {
                result = b;
                return true;
            }
            // Log an error and return false if it is not a bool
            else
            {
                PDLogger.LogErrorFormat("Failed to parse bool from string '{0}'", s);
                return false;
            }
        }

        /// <summary>
        /// Finds the first binding for a given action in a sequence with a short name of the given action.
        /// The behaviour is undefined for bindings with no action or a null sequence of bindings.
        /// </summary>
        /// <param name="action">The short name of the action to look for.</param>
        /// <param name="bindings">The sequence of bindings to search.</param>
        /// <returns>The first binding found with a matching action, or the default binding if none is found.</returns>
        public static InputBinding FindBinding(string action, IList<InputBinding> bindings)
        {
            // Only search if the action is valid.
            if (!String.IsNullOrEmpty(action))
            {
                // Search the bindings sequence.
               for (int i = 0; i < bindings.Count; ++i)
               {
                   // Return the first match.
                   if (bindings[i].action == action)
                   {
                       return bindings[i];
                   }
               }
            }

            // Return a default in case we cannot find the binding.
            return default(InputBinding);
        }

        /// <summary>
        /// Gets an input provider for the keyboard with the specified bindings and input actions
        /// </summary>
        /// <param name="bindings"></param>
        /// <param name="actions"></param>
        /// <returns>an input provider for keyboard controls</returns>
        public static InputProvider GetKeyboardProvider(InputBinding[] bindings, InputActions actions)
        {
            return new UnityInputProvider(bindings, actions, null);
        }

        /// <summary>
        /// Gets an input provider for the joystick with the specified bindings and input actions.
        /// 
        /// Note that if you want to use XInput (especially on Windows), you don't have the option to 'pick any joystick'.
        /// </summary>
        /// <param name="bindings"></param>
        /// <param name="actions"></param>
        /// <param name="joystickNumber">pass null here to request the 'any joystick' controller</param>
        /// <returns>an input provider for joystick controls</returns>
        public static InputProvider GetJoystickProvider(InputBinding[] bindings, InputActions actions, int? joystickNumber)
        {
            if (joystickNumber != null && !ValidateJoystickNumber((int)joystickNumber))
            {
                throw new ArgumentException("Invalid joystick number: " + joystickNumber);    
            }

            // Only use XInput if requested via joystickNumber, because XInput natively allows up to 4 joysticks.
            if (Application.platform.IsWindows() && joystickNumber != null)
            {
                return new BradaNo.Tools.Input.XInput.XInputProvider(bindings, actions, (int)joystickNumber);
            }

            else if (Application.platform.IsWindows() && joystickNumber == null)
            {
                PDLogger.LogError("XInput does not support 'any controller' behaviour. You must specify a joystick number.");
            }
            
            return new UnityInputProvider(bindings, actions, joystickNumber);
        }

        /// <summary>
        /// Gets an input provider for the specified input source with the specified bindings and input actions.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="bindings"></param>
        /// <param name="actions"></param>
        /// <returns>an input provider for the source, or null for writeable or unknown sources</returns>
        public static InputProvider GetProvider(InputSource source, InputBinding[] bindings, InputActions actions)
        {
            switch (source)
            {
                case InputSource.AllJoysticks: return GetJoystickProvider(bindings, actions, null);
                case InputSource.Joystick1: return GetJoystickProvider(bindings, actions, 0);
                case InputSource.Joystick2: return GetJoystickProvider(bindings, actions, 1);
                case InputSource.Joystick3: return GetJoystickProvider(bindings, actions, 2);
                case InputSource.Joystick4: return GetJoystickProvider(bindings, actions, 3);
                case InputSource.MouseAndKeyboard: return GetKeyboardProvider(bindings, actions);
                case InputSource.Writeable: return null;
                default:
                {
                    PDLogger.LogWarningFormat("Unimplemented {0}: {1}", source.GetType(), source);
                    return null;
                }
            }
        }

        public static bool UseSecondaryLinuxMapping { get; set; }

        /// <summary>
        /// Converts bindings written with standard joystick keys into the platform-specific inputs.
        /// </summary>
        public static void ConvertStandardKeysToPlatformKeys(InputBinding[] bindings, bool PS4pad = false)
        {
            StandardJoystickKeyToPlatformKey conversionFunction = GetStandardKeyToPlatformKeyFunction(PS4pad);

            if (conversionFunction == null)
            {
                return;
            }

            for (int i = 0; i < bindings.Length; i++)
            {
                object platformKey;
                bool invert;
                
                StandardJoystick standardKey = StandardJoystick.A;

                if (EnumParseUtils<Enum>.TryParse(bindings[i].input, ref standardKey))
                {
                    conversionFunction(standardKey, out platformKey, out invert);
                    bindings[i].input = platformKey.ToString();

                    if (invert)
                    {
                        bindings[i].invert = !bindings[i].invert;
                    }
                }

                if (EnumParseUtils<Enum>.TryParse(bindings[i].negativeInput, ref standardKey))
                {
                    conversionFunction(standardKey, out platformKey, out invert);
                    bindings[i].negativeInput = platformKey.ToString();

                    if (invert)
                    {
                        bindings[i].negativeInvert = !bindings[i].negativeInvert;
                    }
                }

            }
        }

        /// <summary>
        /// Converts the given key binding a standard key binding.
        /// </summary>
        /// <param name="binding">The <see cref="InputBinding"/> to convert into a standard key.</param>
        /// <param name="standardKey">The <see cref="StandardJoystick"/> key which stores the converted result.</param>
        /// <returns>Whether or not the binding conversion was successful.</returns>
        public static bool ConvertPlatformKeyToStandardKey(ref InputBinding binding, ref StandardJoystick standardKey, bool isPS4)
        {
            StandardJoystickKeyToPlatformKey conversionFunction = GetStandardKeyToPlatformKeyFunction(isPS4);

            if (conversionFunction == null)
            {
                return false;
            }

            object platformKey;
            bool invert;

            ReadOnlyCollection<StandardJoystick> platformKeys = StandardJoystickValues;

            // Loop to i less than platform keys.
            for (int i = 0; i < platformKeys.Count; i++)
            {
                conversionFunction(platformKeys[i], out platformKey, out invert);

                if (platformKey.ToString() == binding.input)
                {
                    standardKey = platformKeys[i];

                    if (invert)
                    {
                        binding.invert = !binding.invert;
                    }

                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// The read only collection containing all of the standard joystick things.
        /// </summary>
        public static readonly ReadOnlyCollection<StandardJoystick> StandardJoystickValues = Array.AsReadOnly((StandardJoystick[]) Enum.GetValues(typeof (StandardJoystick)));

        /// <summary>
        /// A function taking standard joystick input and converting it into a platform-specific input.
        /// If invert is set to true, the binding is inverted.
        /// </summary>
        /// <param name="standardKey"></param>
        /// <param name="key"></param>
        /// <param name="invert"></param>
        public delegate bool StandardJoystickKeyToPlatformKey(StandardJoystick standardKey, out object key, out bool invert);

        /// <summary>
        /// Gets the conversion function for the current platform and controller type.
        /// </summary>
        /// <returns>the conversion function for the current platform.</returns>
        public static StandardJoystickKeyToPlatformKey GetStandardKeyToPlatformKeyFunction(bool isPS4 = true)
        {
            StandardJoystickKeyToPlatformKey conversionFunction = null;

            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                {
                    if (isPS4)
                    {
                        conversionFunction = PS4PC;
                    }
                    else
                    {
                        conversionFunction = Xbox360OSX;
                    }

                    break;
                }

                case RuntimePlatform.LinuxPlayer:
                {
                    if (UseSecondaryLinuxMapping)
                    {
                        PDLogger.LogWarning("Secondary Linux Mapping used");
                        conversionFunction = Xbox360LinuxSecondary;
                    }
                    else
                    {
                        PDLogger.LogWarning("Default Linux Mapping used");
                        conversionFunction = Xbox360LinuxDefault;
                    }
                    break;
                }

                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                {
                    if (isPS4)
                    {
                        conversionFunction = PS4PC;
                    }
                    else
                    {
                        conversionFunction = XInput;
                    }
                    break;    
                }
                
                default:
                {
                    PDLogger.LogWarningFormat("Unsupported platform. Defaulting to Windows Xbox 360 controller input configuration.\nPlatform: {0}", Application.platform);
                    
                    conversionFunction = Xbox360Windows;
                    break;
                }
            }

            return conversionFunction;
        }

        public static bool XInput(StandardJoystick standardKey, out object key, out bool invert)
        {
            key = null;
            invert = false;
            switch (standardKey)
            {
                case (StandardJoystick.A):
                    key = XInputButton.Type.A;
                    break;
                case (StandardJoystick.B):
                    key = XInputButton.Type.B;
                    break;
                case (StandardJoystick.X):
                    key = XInputButton.Type.X;
                    break;
                case (StandardJoystick.Y):
                    key = XInputButton.Type.Y;
                    break;
                case(StandardJoystick.LeftTrigger):
                    key = XInputAxis.Type.LeftTrigger;
                    break;
                case (StandardJoystick.LeftShoulder):
                    key = XInputButton.Type.LeftShoulder;
                    break;
                case (StandardJoystick.RightTrigger):
                    key = XInputAxis.Type.RightTrigger;
                    break;
                case (StandardJoystick.RightShoulder):
                    key = XInputButton.Type.RightShoulder;
                    break;
                case (StandardJoystick.LeftAnalogX):
                    key = XInputAxis.Type.LeftThumbstickX;
                    break;
                case (StandardJoystick.LeftAnalogY):
                    key = XInputAxis.Type.LeftThumbstickY;
                    break;
                case (StandardJoystick.LeftAnalogClick):
                    key = XInputButton.Type.LeftStick;
                    break;
                case (StandardJoystick.RightAnalogX):
                    key = XInputAxis.Type.RightThumbstickX;
                    break;
                case (StandardJoystick.RightAnalogY):
                    key = XInputAxis.Type.RightThumbstickY;
                    break;
                case (StandardJoystick.RightAnalogClick):
                    key = XInputButton.Type.RightStick;
                    break;
                case (StandardJoystick.DPadUp):
                    key = XInputButton.Type.DPadUp;
                    break;
                case (StandardJoystick.DPadDown):
                    key = XInputButton.Type.DPadDown;
                    break;
                case (StandardJoystick.DPadLeft):
                    key = XInputButton.Type.DPadLeft;
                    break;
                case (StandardJoystick.DPadRight):
                    key = XInputButton.Type.DPadRight;
                    break;
                case (StandardJoystick.Start):
                    key = XInputButton.Type.Start;
                    break;
                case (StandardJoystick.Back):
                    key = XInputButton.Type.Back;
                    break;
                default:
                {
                    PDLogger.LogErrorFormat("Unimplemented {0}: {1}", key.GetType(), key);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A conversion function for Xbox 360 controllers on Windows.
        /// </summary>
        /// <param name="standardKey">the standard joystick key to convert to platform-specific keys</param>
        /// <param name="key">the converted platform-specific joystick key</param>
        /// <param name="invert">whether or not to invert this axis</param>
        public static bool Xbox360Windows(StandardJoystick standardKey, out object key, out bool invert)
        {
            key = null;
            invert = false;
            switch (standardKey)
            {
                case (StandardJoystick.A):
                    key = KeyCode.JoystickButton0;
                    break;
                case (StandardJoystick.B):
                    key = KeyCode.JoystickButton1;
                    break;
                case (StandardJoystick.X):
                    key = KeyCode.JoystickButton2;
                    break;
                case (StandardJoystick.Y):
                    key = KeyCode.JoystickButton3;
                    break;
                case(StandardJoystick.LeftTrigger):
                    key = Axis.Type.Axis9;
                    break;
                case (StandardJoystick.LeftShoulder):
                    key = KeyCode.JoystickButton4;
                    break;
                case (StandardJoystick.RightTrigger):
                    key = Axis.Type.Axis10;
                    break;
                case (StandardJoystick.RightShoulder):
                    key = KeyCode.JoystickButton5;
                    break;
                case (StandardJoystick.LeftAnalogX):
                    key = Axis.Type.AxisX;
                    break;
                case (StandardJoystick.LeftAnalogY):
                    key = Axis.Type.AxisY;
                    invert = true;
                    break;
                case (StandardJoystick.LeftAnalogClick):
                    key = KeyCode.JoystickButton8;
                    break;
                case (StandardJoystick.RightAnalogX):
                    key = Axis.Type.Axis4;
                    break;
                case (StandardJoystick.RightAnalogY):
                    key = Axis.Type.Axis5;
                    invert = true;
                    break;
                case (StandardJoystick.RightAnalogClick):
                    key = KeyCode.JoystickButton9;
                    break;
                case (StandardJoystick.DPadUp):
                    key = Axis.Type.Axis7;
                    break;
                case (StandardJoystick.DPadDown):
                    key = Axis.Type.Axis7;
                    invert = true;
                    break;
                case (StandardJoystick.DPadLeft):
                    key = Axis.Type.Axis6;
                    invert = true;
                    break;
                case (StandardJoystick.DPadRight):
                    key = Axis.Type.Axis6;
                    break;
                case (StandardJoystick.Start):
                    key = KeyCode.JoystickButton7;
                    break;
                case (StandardJoystick.Back):
                    key = KeyCode.JoystickButton6;
                    break;
                default:
                {
                    PDLogger.LogErrorFormat("Unimplemented {0}: {1}", key.GetType(), key);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A conversion function for Xbox 360 controllers on Mac.
        /// </summary>
        /// <param name="standardKey">the standard joystick key to convert to platform-specific keys</param>
        /// <param name="key">the converted platform-specific joystick key</param>
        /// <param name="invert">whether or not to invert this axis</param>
        public static bool Xbox360OSX(StandardJoystick standardKey, out object key, out bool invert)
        {
            key = null;
            invert = false;
            switch (standardKey)
            {
                case (StandardJoystick.A):
                    key = KeyCode.JoystickButton16;
                    break;
                case (StandardJoystick.B):
                    key = KeyCode.JoystickButton17;
                    break;
                case (StandardJoystick.X):
                    key = KeyCode.JoystickButton18;
                    break;
                case (StandardJoystick.Y):
                    key = KeyCode.JoystickButton19;
                    break;
                case(StandardJoystick.LeftTrigger):
                    key = Axis.Type.Axis5;
                    break;
                case (StandardJoystick.LeftShoulder):
                    key = KeyCode.JoystickButton13;
                    break;
                case (StandardJoystick.RightTrigger):
                    key = Axis.Type.Axis6;
                    break;
                case (StandardJoystick.RightShoulder):
                    key = KeyCode.JoystickButton14;
                    break;
                case (StandardJoystick.LeftAnalogX):
                    key = Axis.Type.AxisX;
                    break;
                case (StandardJoystick.LeftAnalogY):
                    key = Axis.Type.AxisY;
                    invert = true;
                    break;
                case (StandardJoystick.LeftAnalogClick):
                    key = KeyCode.JoystickButton11;
                    break;
                case (StandardJoystick.RightAnalogX):
                    key = Axis.Type.Axis3;
                    break;
                case (StandardJoystick.RightAnalogY):
                    key = Axis.Type.Axis4;
                    invert = true;
                    break;
                case (StandardJoystick.RightAnalogClick):
                    key = KeyCode.JoystickButton12;
                    break;
                case (StandardJoystick.DPadUp):
                    key = KeyCode.JoystickButton5;
                    break;
                case (StandardJoystick.DPadDown):
                    key = KeyCode.JoystickButton6;
                    break;
                case (StandardJoystick.DPadLeft):
                    key = KeyCode.JoystickButton7;
                    break;
                case (StandardJoystick.DPadRight):
                    key = KeyCode.JoystickButton8;
                    break;
                case (StandardJoystick.Start):
                    key = KeyCode.JoystickButton9;
                    break;
                case (StandardJoystick.Back):
                    key = KeyCode.JoystickButton10;
                    break;
                default:
                {
                    PDLogger.LogErrorFormat("Unimplemented {0}: {1}", key.GetType(), key);
                    return false;
                }
            }

            return true;
        }

        public static bool PS4PC(StandardJoystick standardKey, out object key, out bool invert)
        {
            key = null;
            invert = false;
            switch (standardKey)
            {
                case (StandardJoystick.A):
                    key = KeyCode.JoystickButton1;
                    break;
                case (StandardJoystick.B):
                    key = KeyCode.JoystickButton2;
                    break;
                case (StandardJoystick.X):
                    key = KeyCode.JoystickButton0;
                    break;
                case (StandardJoystick.Y):
                    key = KeyCode.JoystickButton3;
                    break;
                case(StandardJoystick.LeftTrigger):
                    key = Axis.Type.Axis5;
                    break;
                case (StandardJoystick.LeftShoulder):
                    key = KeyCode.JoystickButton4;
                    break;
                case (StandardJoystick.RightTrigger):
                    key = Axis.Type.Axis6;
                    break;
                case (StandardJoystick.RightShoulder):
                    key = KeyCode.JoystickButton5;
                    break;
                case (StandardJoystick.LeftAnalogX):
                    key = Axis.Type.AxisX;
                    break;
                case (StandardJoystick.LeftAnalogY):
                    key = Axis.Type.AxisY;
                    invert = true;
                    break;
                case (StandardJoystick.LeftAnalogClick):
                    key = KeyCode.JoystickButton10;
                    break;
                case (StandardJoystick.RightAnalogX):
                    key = Axis.Type.Axis3;
                    break;
                case (StandardJoystick.RightAnalogY):
                    key = Axis.Type.Axis4;
                    invert = true;
                    break;
                case (StandardJoystick.RightAnalogClick):
                    key = KeyCode.JoystickButton11;
                    break;
                case (StandardJoystick.DPadUp):
                    key = Axis.Type.Axis8;
                    invert = true;
                    break;
                case (StandardJoystick.DPadDown):
                    key = Axis.Type.Axis8;
                    break;
                case (StandardJoystick.DPadLeft):
                    key = Axis.Type.Axis7;
                    invert = true;
                    break;
                case (StandardJoystick.DPadRight):
                    key = Axis.Type.Axis7;
                    break;
                case (StandardJoystick.Start):
                    key = KeyCode.JoystickButton9;
                    break;
                case (StandardJoystick.Back):
                    key = KeyCode.JoystickButton8;
                    break;
                default:
                {
                    PDLogger.LogErrorFormat("Unimplemented {0}: {1}", key.GetType(), key);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A conversion function for Xbox 360 controllers on Linux.
        ///
        /// This function accounts for the secondary input mapping which the controllers map natively onto.
        /// </summary>
        /// <param name="standardKey">the standard joystick key to convert to platform-specific keys</param>
        /// <param name="key">the converted platform-specific joystick key</param>
        /// <param name="invert">whether or not to invert this axis</param>
        public static bool Xbox360LinuxSecondary(StandardJoystick standardKey, out object key, out bool invert)
        {
            key = null;
            invert = false;
            switch (standardKey)
            {
                case (StandardJoystick.A):
                    key = KeyCode.JoystickButton0;
                    break;
                case (StandardJoystick.B):
                    key = KeyCode.JoystickButton1;
                    break;
                case (StandardJoystick.X):
                    key = KeyCode.JoystickButton2;
                    break;
                case (StandardJoystick.Y):
                    key = KeyCode.JoystickButton3;
                    break;
                case(StandardJoystick.LeftTrigger):
                    key = KeyCode.JoystickButton6;
                    break;
                case (StandardJoystick.LeftShoulder):
                    key = KeyCode.JoystickButton4;
                    break;
                case (StandardJoystick.RightTrigger):
                    key = KeyCode.JoystickButton7;
                    break;
                case (StandardJoystick.RightShoulder):
                    key = KeyCode.JoystickButton5;
                    break;
                case (StandardJoystick.LeftAnalogX):
                    key = Axis.Type.AxisX;
                    break;
                case (StandardJoystick.LeftAnalogY):
                    key = Axis.Type.AxisY;
                    invert = true;
                    break;
                case (StandardJoystick.LeftAnalogClick):
                    key = KeyCode.JoystickButton11;
                    break;
                case (StandardJoystick.RightAnalogX):
                    key = Axis.Type.Axis3;
                    break;
                case (StandardJoystick.RightAnalogY):
                    key = Axis.Type.Axis4;
                    invert = true;
                    break;
                case (StandardJoystick.RightAnalogClick):
                    key = KeyCode.JoystickButton12;
                    break;
                case (StandardJoystick.DPadUp):
                    key = KeyCode.JoystickButton15;
                    break;
                case (StandardJoystick.DPadDown):
                    key = KeyCode.JoystickButton16;
                    break;
                case (StandardJoystick.DPadLeft):
                    key = KeyCode.JoystickButton13;
                    break;
                case (StandardJoystick.DPadRight):
                    key = KeyCode.JoystickButton14;
                    break;
                case (StandardJoystick.Start):
                    key = KeyCode.JoystickButton9;
                    break;
                case (StandardJoystick.Back):
                    key = KeyCode.JoystickButton8;
                    break;
                default:
                {
                    PDLogger.LogErrorFormat("Unimplemented {0}: {1}", key.GetType(), key);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A conversion function for Xbox 360 controllers on Linux.
        ///
        /// This function accounts for Unity's incorrect linux mapping of dpad inputs.
        /// </summary>
        /// <param name="standardKey">the standard joystick key to convert to platform-specific keys</param>
        /// <param name="key">the converted platform-specific joystick key</param>
        /// <param name="invert">whether or not to invert this axis</param>
        public static bool Xbox360LinuxDefault(StandardJoystick standardKey, out object key, out bool invert)
        {
            key = null;
            invert = false;
            switch (standardKey)
            {
                case (StandardJoystick.A):
                    key = KeyCode.JoystickButton0;
                    break;
                case (StandardJoystick.B):
                    key = KeyCode.JoystickButton1;
                    break;
                case (StandardJoystick.X):
                    key = KeyCode.JoystickButton2;
                    break;
                case (StandardJoystick.Y):
                    key = KeyCode.JoystickButton3;
                    break;
                case(StandardJoystick.LeftTrigger):
                    key = Axis.Type.Axis3;
                    break;
                case (StandardJoystick.LeftShoulder):
                    key = KeyCode.JoystickButton4;
                    break;
                case (StandardJoystick.RightTrigger):
                    key = Axis.Type.Axis6;
                    break;
                case (StandardJoystick.RightShoulder):
                    key = KeyCode.JoystickButton5;
                    break;
                case (StandardJoystick.LeftAnalogX):
                    key = Axis.Type.AxisX;
                    break;
                case (StandardJoystick.LeftAnalogY):
                    key = Axis.Type.AxisY;
                    invert = true;
                    break;
                case (StandardJoystick.LeftAnalogClick):
                    key = KeyCode.JoystickButton9;
                    break;
                case (StandardJoystick.RightAnalogX):
                    key = Axis.Type.Axis4;
                    break;
                case (StandardJoystick.RightAnalogY):
                    key = Axis.Type.Axis5;
                    invert = true;
                    break;
                case (StandardJoystick.RightAnalogClick):
                    key = KeyCode.JoystickButton10;
                    break;
                case (StandardJoystick.DPadUp):
                    key = Axis.Type.Axis8;
                    invert = true;
                    break;
                case (StandardJoystick.DPadDown):
                    key = Axis.Type.Axis8;
                    break;
                case (StandardJoystick.DPadLeft):
                    key = Axis.Type.Axis7;
                    invert = true;
                    break;
                case (StandardJoystick.DPadRight):
                    key = Axis.Type.Axis7;
                    break;
                case (StandardJoystick.Start):
                    key = KeyCode.JoystickButton7;
                    break;
                case (StandardJoystick.Back):
                    key = KeyCode.JoystickButton6;
                    break;
                default:
                {
                    PDLogger.LogErrorFormat("Unimplemented {0}: {1}", key.GetType(), key);
                    return false;
                }
            }

            return true;
        }

    }
}
