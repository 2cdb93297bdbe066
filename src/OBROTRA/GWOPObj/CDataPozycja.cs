/*
 * One payment date: either a single DATA or a period from DATA_OD to DATA_DO.
 */
using System;

namespace GWOPObj
{
    public class CDataPozycja
    {
        public DateTime? DATA { get; set; }
        public DateTime? DATA_OD { get; set; }
        public DateTime? DATA_DO { get; set; }
    }
}
