using CalroRo.Mobile.Models;
using System.Collections.ObjectModel;
using Xamvvm;

namespace CalroRo.Mobile.Global
{
    /// <summary>
    /// State shared by the page models during a session.
    /// </summary>
    public static class SharedTools
    {
        public static bool CustomRenderMaster;
        public static XamvvmFormsFactory GlobalFactory;
        public static string Token;
        public static ObservableCollection<Rubrique> GolablListRubriques;
        public static string File;
        public static string CodeActivation;
        public static string EmailReset;
    }
}
