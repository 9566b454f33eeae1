/*
 * Represents a keyboard shortcut as a key plus modifiers, converts it to and from text, and
 * reports which keys cannot be used for a shortcut. GetAnyKeyGestureFromString and the translating
 * mode of GetAnyKeyGestureToString round-trip through the shared WPF KeyGestureConverter. If that
 * converter rejects a string, they fall back to a bare Key name with no modifiers. The display
 * mode instead builds text from ModifierKeysConverter and KeyConverter, and asks Win32 ToUnicode
 * for the character a key produces under the current keyboard layout. Matches lets instances serve
 * as InputBinding gestures, including keys that KeyGesture itself refuses.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPFUserControlLibrary.CustomizeShortcut
{
    /// <summary>
    /// Unlike KeyGesture, the constructors accept any Key and modifier combination, so an
    /// unmodified letter or digit can be held and bound.
    /// </summary>
    public class AnyKeyGesture : InputGesture
    {
        public AnyKeyGesture(Key key, ModifierKeys modifier)
        {
            Key = key;
            Modifiers = modifier;
        }
        public AnyKeyGesture(Key key, ModifierKeys modifier, string displayString)
        {
            Key = key;
            Modifiers = modifier;

            DisplayString = displayString;
        }

        public Key Key { get; }
        public ModifierKeys Modifiers { get; }
        public string DisplayString { get; }

        public static KeyGestureConverter KeyGestureConverter { get; } = new KeyGestureConverter();
        static ModifierKeysConverter ModifierKeysConverter { get; } = new ModifierKeysConverter();
        static KeyConverter KeyConverter { get; } = new KeyConverter();

        /// <summary>
        /// The modifiers are read from Keyboard.Modifiers at the moment of matching, not from the
        /// event, so the gesture matches only if exactly the stored modifiers are down.
        /// </summary>
        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            if (inputEventArgs is KeyEventArgs eventArgs)
            {
                // Key events whose original source is a TextBox or ComboBox, or a subclass of
                // either, never match, so a gesture cannot fire while those controls take typed
                // input.
                if (eventArgs.OriginalSource is TextBox || eventArgs.OriginalSource is ComboBox)
                {
                    return false;
                }
            }

            return inputEventArgs is KeyEventArgs gotKeyEventArgs && Key == gotKeyEventArgs.Key && Modifiers == Keyboard.Modifiers;
        }

        /// <summary>
        /// Returns true for a lone Shift, Ctrl or Alt, for the listed IME and special keys, for
        /// Tab, BackTab and both Windows keys, and for numeric-pad digits under the two modifier
        /// sets checked below. Every other key returns false.
        /// </summary>
        public static bool IsKeyInvalid(AnyKeyGesture anyKeyGesture)
        {
            ModifierKeys modifiers = anyKeyGesture.Modifiers;
            Key key = anyKeyGesture.Key;

            if (key == Key.LeftShift || key == Key.RightShift ||
               key == Key.LeftCtrl || key == Key.RightCtrl ||
               key == Key.LeftAlt || key == Key.RightAlt)
                return true;

            if (key == Key.KanaMode ||
                key == Key.HangulMode ||
                key == Key.JunjaMode ||
                key == Key.FinalMode ||
                key == Key.HanjaMode ||
                key == Key.KanjiMode ||
                key == Key.Sleep ||
                key == Key.ImeProcessed ||
                key == Key.OemEnlw ||
                key == Key.OemBackTab ||
                key == Key.Attn ||
                key == Key.CrSel ||
                key == Key.ExSel ||
                key == Key.EraseEof ||
                key == Key.Play ||
                key == Key.Zoom ||
                key == Key.NoName ||
                key == Key.Pa1)
                return true;
            switch (key)
            {
                case Key.Tab:
                case Key.OemBackTab:
                case Key.LWin:
                case Key.RWin:
                    return true;
                default:
                    break;
            }

            // Only Alt alone or Alt+Control reject NumPad0 through NumPad9; the same digits with
            // no modifier, Control or Shift stay valid.
            if (modifiers == ModifierKeys.Alt || modifiers == (ModifierKeys.Alt | ModifierKeys.Control))
            {
                if (key >= Key.NumPad0 && key <= Key.NumPad9) return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when the string is neither a KeyGesture string nor a Key enum name. For
        /// example, a Key name that KeyGesture refuses without modifiers becomes a gesture with
        /// ModifierKeys.None.
        /// </summary>
        public static AnyKeyGesture GetAnyKeyGestureFromString(string keyGestureStr)
        {
            AnyKeyGesture anyKeyGesture = null;

            try
            {
                KeyGesture keyGesture = (KeyGesture)KeyGestureConverter.ConvertFromString(keyGestureStr);
                anyKeyGesture = new AnyKeyGesture(keyGesture.Key, keyGesture.Modifiers, keyGesture.DisplayString);
            }
            catch (Exception)
            {
                // The fallback keeps the input string unchanged as DisplayString.
                if (Enum.TryParse(keyGestureStr, out Key key))
                    anyKeyGesture = new AnyKeyGesture(key, ModifierKeys.None, keyGestureStr);
            }

            return anyKeyGesture;
        }

        /// <summary>
        /// With translateModifiers true the result is the round-trippable form read back by
        /// GetAnyKeyGestureFromString; with false it is a display form that uses the character the
        /// key produces under the current layout.
        /// </summary>
        public static string GetAnyKeyGestureToString(AnyKeyGesture anyKeyGesture, bool translateModifiers = true)
        {
            string anyKeyGestureStr = string.Empty;

            if (translateModifiers)
            {
                try
                {
                    KeyGesture keyGesture = new KeyGesture(anyKeyGesture.Key, anyKeyGesture.Modifiers);
                    anyKeyGestureStr = KeyGestureConverter.ConvertToString(keyGesture);
                }
                catch (Exception)
                {
                    // The KeyGesture constructor rejects most keys that have no modifier. Such a
                    // key falls back to its enum name, which GetAnyKeyGestureFromString accepts
                    // again. A failure with modifiers present, or Key.None, leaves the empty
                    // string.
                    if (anyKeyGesture.Key != Key.None && anyKeyGesture.Modifiers == ModifierKeys.None)
                        anyKeyGestureStr = anyKeyGesture.Key.ToString();
                }
            }
            else
            {
                anyKeyGestureStr = ModifierKeysConverter.ConvertTo(anyKeyGesture.Modifiers, typeof(string)) as string;
                // The "+" separator is added only when at least one modifier was written.
                if (anyKeyGestureStr.Length > 0) anyKeyGestureStr += "+";

                string keyStr = KeyConverter.ConvertTo(anyKeyGesture.Key, typeof(string)) as string;

                // For ImeNonConvert no key text is appended, so the result is only the modifier
                // prefix, or empty.
                if (anyKeyGesture.Key != Key.ImeNonConvert)
                {
                    if (anyKeyGesture.Key >= Key.NumPad0 && anyKeyGesture.Key <= Key.NumPad9)
                    {
                        keyStr = $"{Properties.Resources.Num} ";
                        // Numeric-pad enum names are "NumPad" plus a digit. For example, NumPad7
                        // gives Substring(6) = "7", which becomes the resource prefix, a space and
                        // "7".
                        keyStr += anyKeyGesture.Key.ToString().Substring(6);
                        anyKeyGestureStr += keyStr;
                    }
                    else if (IsCharValueCompKey(anyKeyGesture.Key, anyKeyGesture.Modifiers))
                    {
                        string keyCharValue = GetCharValueOfKey(anyKeyGesture.Key, anyKeyGesture.Modifiers);
                        // When ToUnicode yields a character, it replaces the whole string,
                        // modifier prefix included, because Shift is already reflected in that
                        // character. When it yields nothing, keyStr is appended to the prefix.
                        anyKeyGestureStr = keyCharValue != null ? keyCharValue : anyKeyGestureStr += keyStr;
                    }
                    else if (GetKeyStr(anyKeyGesture.Key).StartsWith("Oem", StringComparison.Ordinal))
                    {
                        string keyCharValue = GetCharValueOfKey(anyKeyGesture.Key, ModifierKeys.None);
                        // These are Oem keys held with a modifier other than Shift. The prefix is
                        // kept and the unmodified character of the key is appended.
                        anyKeyGestureStr += keyCharValue != null ? keyCharValue : keyStr;
                    }
                    else if (anyKeyGesture.Key != Key.LeftShift &&
                             anyKeyGesture.Key != Key.RightShift &&
                             anyKeyGesture.Key != Key.LeftCtrl &&
                             anyKeyGesture.Key != Key.RightCtrl &&
                             anyKeyGesture.Key != Key.LeftAlt &&
                             anyKeyGesture.Key != Key.RightAlt)
                        anyKeyGestureStr += keyStr;
                }
            }

            return anyKeyGestureStr;
        }

        /// <summary>
        /// Returns the KeyConverter text for the key. Callers test its "Oem" prefix to find
        /// punctuation keys whose text depends on the layout.
        /// </summary>
        public static string GetKeyStr(Key key)
        {
            return KeyConverter.ConvertTo(key, typeof(string)) as string;
        }
        /// <summary>
        /// True for Oem keys and top-row digits with no modifier or Shift only, and for the
        /// numeric-pad operator keys with no modifier. These are the keys whose display text comes
        /// from the produced character.
        /// </summary>
        public static bool IsCharValueCompKey(Key k, ModifierKeys m)
        {
            if (m == ModifierKeys.Shift || m == ModifierKeys.None)
            {
                if ((KeyConverter.ConvertTo(k, typeof(string)) as string).StartsWith("Oem", StringComparison.Ordinal) ||
                    (k >= Key.D0 && k <= Key.D9))
                    return true;
            }

            if (m == ModifierKeys.None)
            {
                if (k == Key.Divide || k == Key.Multiply || k == Key.Subtract || k == Key.Add || k == Key.Decimal)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Returns the text ToUnicode produces for the key with the given modifiers held, or null
        /// when it produces none.
        /// </summary>
        public static string GetCharValueOfKey(Key k, ModifierKeys m)
        {
            string result = null;
            int bufferCapacity = 64;
            int virtualKey = KeyInterop.VirtualKeyFromKey(k);
            // Map type 0 converts the virtual-key code to its scan code for the ToUnicode call
            // below.
            uint scanCode = User32.MapVirtualKey((uint)virtualKey, 0);
            byte[] keyState = new byte[256];
            // Indexes 16, 17 and 18 are the Win32 VK_SHIFT, VK_CONTROL and VK_MENU codes. Setting
            // the high bit (128) marks each one as pressed; all other keys stay up.
            if ((m & ModifierKeys.Shift) == ModifierKeys.Shift)
                keyState[16] = 128;
            if ((m & ModifierKeys.Control) == ModifierKeys.Control)
                keyState[17] = 128;
            if ((m & ModifierKeys.Alt) == ModifierKeys.Alt)
                keyState[18] = 128;

            StringBuilder stringBuilder = new StringBuilder(bufferCapacity);
            // Any nonzero return is taken. The text is copied before the buffer is passed to
            // ToUnicode again.
            if (User32.ToUnicode((uint)virtualKey, scanCode, keyState, stringBuilder, bufferCapacity, 0) != 0)
                result = stringBuilder.ToString();
            // The return value and buffer contents of this second call are discarded and do not
            // change result.
            User32.ToUnicode(65, 30, keyState, stringBuilder, bufferCapacity, 0);

            return result;
        }

        /// <summary>
        /// Holds the User32.dll P/Invoke declarations used by GetCharValueOfKey.
        /// </summary>
        class User32
        {
            [DllImport("User32.dll", EntryPoint = "MapVirtualKey", CharSet = CharSet.Auto)]
            public static extern uint MapVirtualKey(uint uCode, uint uMapType);
            [DllImport("User32.dll", EntryPoint = "ToUnicode", ExactSpelling = true, CharSet = CharSet.Unicode)]
            public static extern int ToUnicode(
                    uint wVirtKey,
                    uint wScanCode,
                    byte[] lpKeyState,
                    StringBuilder pwszBuff,
                    int cchBuff,
                    uint wFlags
                );
        }
    }
}
