// STAND-IN for the WPF localization library's LocalizeDictionary, which no package registry
// here serves. It only keeps the culture that the program chooses; nothing in the program binds
// to localized markup through it.
using System.Globalization;

namespace RootLibrary.WPF.Localization
{
    public class LocalizeDictionary
    {
        private static readonly LocalizeDictionary instance_ = new LocalizeDictionary();

        public static LocalizeDictionary Instance
        {
            get { return instance_; }
        }

        public CultureInfo Culture { get; set; }
    }
}
