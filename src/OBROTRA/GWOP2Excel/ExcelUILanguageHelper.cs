using System;
using System.Globalization;
using System.Threading;

namespace GWOP2Excel
{
    /// <summary>
    /// Na czas życia obiektu ustawia kulturę en-US wątku (Excel w innej wersji językowej), po Dispose przywraca poprzednią
    /// </summary>
    public class ExcelUILanguageHelper : IDisposable
    {
        private readonly CultureInfo poprzedniaKultura;

        public ExcelUILanguageHelper()
        {
            poprzedniaKultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = poprzedniaKultura;
        }
    }
}
