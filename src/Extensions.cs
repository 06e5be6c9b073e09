using System;
using ILVSLib;
using elktrExt;

namespace Extensions
{
    public class Extensions : IExtensionServices
    {
        private static Extensions m_Extensions;
        /// <summary>
        /// Lazily created single instance; the null check is not synchronized, so two threads on
        /// first access could each create one.
        /// </summary>
        public static Extensions Ext
        {
            get
            {
                if (m_Extensions == null)
                {
                    m_Extensions = new Extensions();
                }
                return m_Extensions;
            }
        }
        
        /// <summary>
        /// Определение наличия заданного расширения
        /// по коду расширения в файле App.config и значению расширения
        /// </summary>
        /// <param name="extCode">Код расширения в файле App.config</param>
        /// <param name="extId">Код расширения</param>
        /// <returns>true - расширение есть; false - расширения нет</returns>
        public bool ExtEnabled(string extCode, string extId)
        {
            // Case-insensitive comparison. A missing setting never matches a non-empty extId, so
            // the extension is treated as absent.
            return String.Compare(ilLIB.ConfigAppSetting(extCode), extId, true) == 0;
        }

        /// <summary>
        /// Организация вызова расширений
        /// </summary>
        /// <param name="callSpec">Код группы вызова расширений</param>
        /// <param name="flags">Параметры вызова расширения</param>
        /// <returns>Результат выполнения расширений</returns>
        public ExtensionOpResult Call(extCall callSpec, object flags = null)
        {
            ExtensionOpResult extRes = null;
            HostServices.DatastoreSpec dsSpec = null;
            bool res = true;

            try
            {
                // Values of callSpec not listed here fall through and report success.
                switch (callSpec)
                {
                    case extCall.GeneralOp:     // Обобщенная вызов
                        res = GeneralOp(flags);
                        break;
                    case extCall.InitExtensions: // Инициализация расширений
                        res = InitExtensions();
                        break;
                    case extCall.UserLogin:     // Авторизация користувачів
                        res = UserLogin();
                        break;
                    case extCall.GetDBSpec:       // Получение спецификации основной БД
                        res = GetDBSpec(ref dsSpec);
                        // The result carries the specification even when the add-on is disabled,
                        // in which case Value is null.
                        extRes = new ExtensionOpResult() { Res = res, Value = dsSpec };
                        break;
                    case extCall.SelectProjectDB: // Получение спецификации БД Данных
                        res = SelectProjectDB(ref dsSpec);
                        extRes = new ExtensionOpResult() { Res = res, Value = dsSpec };
                        break;
                    case extCall.SetAppFlags:   // Установка региональных флагов
                        res = SetAppFlags();
                        break;
                    case extCall.LoadAppSettings: // Загрузка настроек приложения
                        // LoadAppSettings builds its own result, so its Value (the settings
                        // stream) is returned as is.
                        extRes = LoadAppSettings();
                        break;
                    case extCall.SaveAppSettings: // Сохранение настроек приложения
                        res = SaveAppSettings();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the add-on is shown to the user and turned into a failed
                // result instead of reaching the host.
                ilLIB.MsgBox(ex.Message);
                res = false;
            }

            if (extRes != null)
            {
                return extRes;
            }
            // For calls that build no result of their own (and for GetDBSpec or SelectProjectDB
            // when they throw), only a success flag is returned, so Value is null.
            return new ExtensionOpResult() { Res = res };
        }

        /// <summary>
        /// Определениее наличия расширения elktrExt в текущей установке
        /// </summary>
        private bool elktrExtEnabled
        {
            // The configuration file is read on every access, so a change to the setting affects
            // the next call.
            get { return ExtEnabled("NU_elktrExtId", "NU_9B4194A9-1632-48A6-B434-D422DBA81CC9"); }
        }

        /// <summary>
        /// Обобщенный вызов
        /// </summary>
        /// <param name="flags">Параметры вызова расширения</param>
        /// <returns>Результат вызова</returns>
        private bool GeneralOp(object flags)
        {
            // When the add-on is not installed each operation does nothing and reports success.
            if (elktrExtEnabled)
            {
                elktrExt.elktrExt.GeneralOp(flags);
            }
            return true;
        }

        /// <summary>
        /// Инициализация расширения
        /// </summary>
        /// <returns>Результат вызова</returns>
        private bool InitExtensions()
        {
            if (elktrExtEnabled)
            {
                elktrExt.elktrExt.InitExtension();
            }
            return true;
        }

        /// <summary>
        /// Авторизация користувача 
        /// </summary>
        /// <returns>Результат вызова</returns>
        private bool UserLogin()
        {
            if (elktrExtEnabled)
            {
                elktrExt.elktrExt.UserLogin();
            }
            return true;
        }

        /// <summary>
        /// Получение спецификации основной БД
        /// </summary>
        /// <param name="dsSpec">Спецификация базы</param>
        /// <returns>Результат вызова</returns>
        private bool GetDBSpec(ref HostServices.DatastoreSpec dsSpec)
        {
            if (elktrExtEnabled)
            {
                dsSpec = elktrExt.elktrExt.GetDBSpec();
            }
            return true;
        }

        /// <summary>
        /// Получение спецификации БД Данных
        /// </summary>
        /// <param name="dsSpec">Спецификация БД Данных</param>
        /// <returns>Результат вызова</returns>
        private bool SelectProjectDB(ref HostServices.DatastoreSpec dsSpec)
        {
            if (elktrExtEnabled)
            {
                dsSpec = elktrExt.elktrExt.SelectProjectDB();
                // A null specification from the add-on counts as failure, so the host can tell a
                // cancelled or failed selection from success.
                return dsSpec != null;
            }
            // Without the add-on there is nothing to select; this reports success with a null
            // specification.
            return true;
        }

        /// <summary>
        /// Установка Региональных настроек
        /// </summary>
        /// <returns>Результат вызова</returns>
        private bool SetAppFlags()
        {
            if (elktrExtEnabled)
            {
                elktrExt.elktrExt.SetAppFlags();
            }
            return true;
        }
        
        /// <summary>
        /// Загрузка настроек приложения
        /// </summary>
        /// <returns>Результат вызова</returns>
        private ExtensionOpResult LoadAppSettings()
        {
            System.IO.MemoryStream mstream = null;
            if (elktrExtEnabled)
            {
                mstream = elktrExt.elktrExt.LoadAppSettings();
            }
            // Success is reported whether or not a stream was obtained; a null Value means no
            // settings were loaded.
            return new ExtensionOpResult() { Res = true, Value = mstream };
        }

        /// <summary>
        /// Сохранение настроек приложения
        /// </summary>
        /// <returns>Результат вызова</returns>
        private bool SaveAppSettings()
        {
            if (elktrExtEnabled)
            {
                // Only here and in SelectProjectDB can the add-on report failure without throwing.
                return elktrExt.elktrExt.SaveAppSettings();
            }
            return true;
        }
    }
}
