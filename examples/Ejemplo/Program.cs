// Ejemplo: llama a algunas funciones de RetailWSLogica contra el sustituto de SQL Server (ver README)
using RetailWSLogica;
using System;

/// <summary>
/// Runs five queries one after another and prints a line per returned row or value. No result feeds
/// a later call, so reordering the calls only reorders the output.
/// </summary>
public static class Program
{
    public static void Main()
    {
        foreach (clsProductosWS prd in clsProductosWS.funSelectPorParametro("SELECT_DESCRIPCION", "MG", 1, 0, 1, 1))
            Console.WriteLine($"{prd.PRD_CODIGO} {prd.PRD_DESCRIPCION}: {prd.INV_EXISTENCIA_ACTUAL} en {prd.BOD_DESCRIPCION}, PVP {prd.PPC_PVP}, final {prd.PRECIO_FINAL}, IVA {prd.PRD_IVA}");
        foreach (clsDetallePedidoWS dpe in clsDetallePedidoWS.funSelect(1, 1))
            Console.WriteLine($"Pedido 1: {dpe.DPE_CANTIDAD} x {dpe.PRD_DESCRIPCION} = {dpe.DPE_VALOR_NETO}");
        foreach (clsCompraWS esc in clsCompraWS.funSelectEscalas(1))
            Console.WriteLine($"Escala {esc.EPD_CANTIDAD_DESDE}-{esc.EPD_CANTIDAD_HASTA}: {esc.PRD_PTJE_DSCTO}% y {esc.PRD_BONIFICACION} de bonificacion");
        // funSelectPromoAut yields one value rather than a list, so it is printed once instead of
        // looped over.
        Console.WriteLine("Promocion autorizada: " + clsPromocionesWS.funSelectPromoAut(1));
        // The period bounds are passed as year-month-day strings covering one month.
        foreach (clsVentasWS vta in clsVentasWS.funVentas("2026-12-01", "2026-12-31", "", 1))
            Console.WriteLine($"Ventas del {vta.DOC_FECHA}: {vta.DOCTOTAL}");
    }
}
