/*
 * Declares sale storage: confirming a new sale and listing the sales whose date falls within a
 * range.
 */
using System;
using System.Collections.Generic;
using NortaNo.Core.Models;

namespace NortaNo.Data
{
    public interface IVentaRepository
    {
        Venta Confirmar(Venta venta);
        IList<Venta> ObtenerPorRangoDeFecha(DateTime desde, DateTime hasta);
    }
}
