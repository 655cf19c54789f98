/*
 * Process-wide static settings that DBConnectionInfo and other callers read. One mode field,
 * Client by default, backs IsWebApp, IsClientApp and IsServiceApp, so exactly one of them is true
 * at a time. The design-mode flag starts true, and while it stays true DBConnectionInfo skips
 * configuration entirely. A procedure-adapter loader type can also be stored.
 */
using System;

namespace IDataAccessLayerBase
{
    public static class ApplicationSettings
    {
        /// <summary>
        /// Starts true, so a process must set IsDesignMode to false before DBConnectionInfo is
        /// first touched, or every connection is built with an empty connection string.
        /// </summary>
        private static bool _isDesignMode = true;

        public static bool IsUnderTest { get; set; }

        public static BusinessTransaction TransactionUnderTest { get; set; }

        public static ApplicationMode AppMode
        {
            get => _applicationMode;
            set => _applicationMode = value;
        }
        public static bool IsWebApp => _applicationMode == ApplicationMode.Web;
        public static bool IsClientApp => _applicationMode == ApplicationMode.Client;
        public static bool IsServiceApp => _applicationMode == ApplicationMode.Service;
        public static bool IsDesignMode
        {
            get => _isDesignMode;
            set => _isDesignMode = value;
        }

        private static ApplicationMode _applicationMode = ApplicationMode.Client;
        private static Type _prozedurAdapterLoaderType = null;
        public static void InitProzedurAdapterSupport(Type loaderType) =>
            _prozedurAdapterLoaderType = loaderType;
        /// <summary>
        /// Returns whatever InitProzedurAdapterSupport stored last; it is null until that call.
        /// </summary>
        public static Type PozedurAdapterLoaderType => _prozedurAdapterLoaderType;
    }
    public enum ApplicationMode { Client, Web, Service }
}
