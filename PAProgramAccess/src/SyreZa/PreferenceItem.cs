/*
 * Holds one typed preference whose value comes from the owner's three registry keys. Subclasses
 * supply Parse to turn a raw registry object into T. They also supply Save and SaveNonUserPref to
 * write a value, and the setter picks between them by IsUserPref. The owner is shared, so every
 * item reads the keys that the owner holds at the moment of the read.
 */
using System;

namespace SyreZa
{
    /// <summary>
    /// One registry preference of an owner. Its value is read from the policies key first, then
    /// from the user key, then from the machine defaults, and falls back to the default.
    /// </summary>
    public abstract class PreferenceItem<T>
    {
        protected Preferences _owner;
        protected T _default;

        public PreferenceItem(string name, T defaultValue, bool userPref, Preferences owner)
        {
            Name = name;
            _default = defaultValue;
            IsUserPref = userPref;
            _owner = owner;
        }

        public string Name { get; private set; }

        public bool IsUserPref { get; private set; }

        /// <summary>
        /// False when a policy sets this value.
        /// </summary>
        public bool IsUserControlled
        {
            get
            {
                // A missing policies key and a policies key without this name both leave the user
                // in control.
                return _owner.HKLMPoliciesKey == null || _owner.HKLMPoliciesKey.GetValue(Name) == null;
            }
        }

        public T CurrentValue
        {
            get
            {
                try
                {
                    object rawVal;

                    if (_owner.HKLMPoliciesKey != null)
                    {
                        rawVal = _owner.HKLMPoliciesKey.GetValue(Name);
                        if (rawVal != null)
                        {
                            return Parse(rawVal);
                        }
                    }

                    // Preferences that are not user preferences never read the user key. They go
                    // straight to the machine defaults.
                    if (IsUserPref)
                    {
                        rawVal = _owner.HKCUPreferencesKey.GetValue(Name);
                        if (rawVal != null)
                        {
                            return Parse(rawVal);
                        }
                    }

                    if (_owner.HKLMDefaultsKey != null)
                    {
                        rawVal = _owner.HKLMDefaultsKey.GetValue(Name);
                        if (rawVal != null)
                        {
                            T result = Parse(rawVal);
                            // A machine default found for a user preference is copied into the
                            // user key through Save. Later reads then stop at the user step.
                            if (IsUserPref)
                            {
                                Save(result);
                            }
                            return result;
                        }
                    }
                }
                catch (Exception) { }

                // Any exception in the steps above, including one thrown by Parse, ends here with
                // the default. For example, a policy value that Parse rejects gives the default,
                // even when the user key holds a readable value.
                return _default;
            }
            set
            {
                // Writes never touch the policies key, so a value set here is hidden while a
                // policy holds this name.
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

        public T Value
        {
            get { return CurrentValue; }
        }

        /// <summary>
        /// A throw from Parse makes CurrentValue return the default.
        /// </summary>
        protected abstract T Parse(object obj);

        protected abstract void Save(T val);

        protected abstract void SaveNonUserPref(T val);
    }
}
