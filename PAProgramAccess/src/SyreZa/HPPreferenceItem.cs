/*
 * Typed preference items that read and write named values in registry keys exposed by a
 * Preferences owner, each subclass supplying the Parse, Save and SaveNonUserPref steps for one
 * value type: bool, int, string or Guid. Save writes to the owner's HKCU preferences key, while
 * SaveNonUserPref writes to the HKLM defaults key and, in most classes, only when IsUserControlled
 * is true. Implicit conversion operators let an item be assigned straight to a variable of its
 * value type. HklmPolicyToggleStringPreferenceItem hides CurrentValue with its own lookup chain:
 * HKLM policies, then HKCU preferences, then HKLM defaults, falling back to the default value.
 */
using System;
using Microsoft.Win32;
using SyreZa;

namespace SyreZa
{
    public class BoolPreferenceItem : PreferenceItem<bool>
    {
        public BoolPreferenceItem(string name, bool defaultValue, bool userPref, Preferences owner)
            : base(name, defaultValue, userPref, owner) { }

        protected override bool Parse(object obj)
        {
            // The raw value is cast to string, so it must be stored as REG_SZ; bool.Parse ignores
            // case and surrounding whitespace, so the "True"/"False" text written by Save reads
            // back unchanged.
            return bool.Parse((string)obj);
        }

        protected override void Save(bool val)
        {
            _owner.HKCUPreferencesKey.SetValue(Name, val.ToString(), RegistryValueKind.String);
        }


        protected override void SaveNonUserPref(bool val)
        {
            if (IsUserControlled)
            {
                // Booleans are written as text rather than as a DWord, which keeps them readable
                // by Parse.
                _owner.HKLMDefaultsKey.SetValue(Name, val.ToString(), RegistryValueKind.String);
            }
        }

        //overloaded() casting operator to enable easy 
        //retrieval of the value through an assignment statement
        public static implicit operator bool(BoolPreferenceItem pi)
        {
            // Assigning a null item to a bool throws NullReferenceException here.
            return pi.Value;
        }

    }

    public class IntPreferenceItem : PreferenceItem<int>
    {
        /// <summary>
        /// A null bound means that side of the range is not checked.
        /// </summary>
        private int? _min, _max;
        public IntPreferenceItem(string name, int defaultValue, bool userPref, Preferences owner)
            : base(name, defaultValue, userPref, owner) { }

        public IntPreferenceItem(string name, int defaultValue, int? min, int? max, bool userPref, Preferences owner)
            : base(name, defaultValue, userPref, owner) 
        {
            _min = min;
            _max = max;
        }

        protected override int Parse(object obj)
        {
            // The raw value is unboxed directly, so the registry entry must be a DWord; a string
            // entry makes this cast throw InvalidCastException.
            int val = (int)obj;
            // An out-of-range value is replaced rather than clamped: with min 1, max 10 and
            // default 5, a stored 15 returns 5, not 10. The default itself is never checked
            // against the range.
            if (_min != null && val < _min)
            {
                val = _default;
            }
            if (_max != null && val > _max)
            {
                val = _default;
            }
            return val;
        }

        protected override void Save(int val)
        {
            // Stored as a DWord so that Parse can unbox it as an int.
            _owner.HKCUPreferencesKey.SetValue(Name, val, RegistryValueKind.DWord);
        }

        protected override void SaveNonUserPref(int val)
        {
            if (IsUserControlled)
            {
                _owner.HKLMDefaultsKey.SetValue(Name, val, RegistryValueKind.DWord);
            }
        }

        //overloaded() casting operator to enable easy 
        //retrieval of the value through an assignment statement
        public static implicit operator int(IntPreferenceItem pi)
        {
            return pi.Value;
        }
        
    }

    public class StringPreferenceItem : PreferenceItem<string>
    {
        public StringPreferenceItem(string name, string defaultValue, bool userPref, Preferences owner)
            : base(name, defaultValue, userPref, owner) { }

        protected override void SaveNonUserPref(string val)
        {
            if (IsUserControlled)
            {
                _owner.HKLMDefaultsKey.SetValue(Name, val, RegistryValueKind.String);
            }
        }

        protected override string Parse(object obj)
        {
            return (string)obj;
        }

        protected override void Save(string val)
        {
            _owner.HKCUPreferencesKey.SetValue(Name, val, RegistryValueKind.String);
        }

        //overloaded() casting operator to enable easy 
        //retrieval of the value through an assignment statement
        public static implicit operator string(StringPreferenceItem pi)
        {
            return pi.Value;
        }

    }

    //client which uses a folder type to store its preferences
    //(hklm\, hkcu\, hklm\policies\)
    //there is not always a hkcu\
    public class HklmStringPreferenceItem : StringPreferenceItem
    {
        /// <summary>
        /// Always constructed with userPref false, so the value is never treated as a per-user
        /// preference.
        /// </summary>
        public HklmStringPreferenceItem(string name, string defaultValue, Preferences owner)
            : base(name, defaultValue, false, owner) { }

        protected override void SaveNonUserPref(string val)
        {
            if (IsUserControlled)
            {
                _owner.HKLMDefaultsKey.SetValue(Name, val, RegistryValueKind.String);
            }
        }
    }

    //client which uses a folder type to store its preference
    //but does NOT follow hkcu\policies or
    //UserPref override hklm\policies\
    //so you cannot use a user preference to enable/disable the option
    //because the client looks for folder 3 before folder 1
    public class HklmPolicyToggleStringPreferenceItem : StringPreferenceItem
    {
        public HklmPolicyToggleStringPreferenceItem(string name, string defaultValue, Preferences owner)
            : base(name, defaultValue, false, owner) 
        {
            // Policies are consulted by default; setting this to true skips the HKLM policies key
            // in CurrentValue.
            IgnorePolicy = false;
        }

        public bool IgnorePolicy { get; set; }

        /// <summary>
        /// Declared with new, so only callers holding a reference of this exact type reach this
        /// lookup; a reference typed as a base class uses the base member instead.
        /// </summary>
        public new string CurrentValue
        {
            get
            {
                try
                {
                    object rawVal;

                    //see if policies should be ignored
                    //and the preferences folder location exists
                    if (_owner.HKLMPoliciesKey != null && !IgnorePolicy)
                    {
                        rawVal = _owner.HKLMPoliciesKey.GetValue(Name);
                        if (rawVal != null)
                        {
                            return Parse(rawVal);
                        }
                    }

                    //look in the user's preferences
                    if (IsUserPref)
                    {
                        rawVal = _owner.HKCUPreferencesKey.GetValue(Name);
                        if (rawVal != null)
                        {
                            return Parse(rawVal);
                        }
                    }

                    //last option is to look in the machine defaults
                    if (_owner.HKLMDefaultsKey != null)
                    {
                        rawVal = _owner.HKLMDefaultsKey.GetValue(Name);
                        if (rawVal != null)
                        {
                            // A value found only in the machine defaults is copied into HKCU when
                            // this is a user preference, so later reads find it at the user step.
                            string result = Parse(rawVal);
                            if (IsUserPref)
                            {
                                Save(result);
                            }
                            return result;
                        }
                    }
                }

                catch (Exception) { }

                return _default;
            }
            set
            {
                // The setter chooses the target key by IsUserPref: HKCU when true, HKLM defaults
                // otherwise.
                if (IsUserPref)
                {
                    Save(value);
                }
                else
                {
                    SaveNonUserPref(value);
                }
            }
        }

        protected override void SaveNonUserPref(string val)
        {
            // Unlike the other SaveNonUserPref overrides, this one writes without checking
            // IsUserControlled.
            _owner.HKLMDefaultsKey.SetValue(Name, val, RegistryValueKind.String);
        }

    }

    public class GuidPreferenceItem : PreferenceItem<Guid>
    {
        public GuidPreferenceItem(string name, Guid defaultValue, bool userPref, Preferences owner)
            : base(name, defaultValue, userPref, owner) { }

        protected override Guid Parse(object obj)
        {
            // ToString is used so that any stored value type can be read, but the text must be a
            // GUID format accepted by the Guid constructor, or a FormatException is thrown.
            return new Guid(obj.ToString());
        }

        protected override void Save(Guid val)
        {
            // Guid.ToString gives the hyphenated 36-character form, which Parse accepts when
            // reading it back.
            _owner.HKCUPreferencesKey.SetValue(Name, val.ToString(), RegistryValueKind.String);
        }


        protected override void SaveNonUserPref(Guid val)
        {
            if (IsUserControlled)
            {
                _owner.HKLMDefaultsKey.SetValue(Name, val.ToString(), RegistryValueKind.String);
            }
        }

        //overloaded() casting operator to enable easy 
        //retrieval of the value through an assignment statement
        public static implicit operator Guid(GuidPreferenceItem pi)
        {
            return pi.Value;
        }

    }

}
