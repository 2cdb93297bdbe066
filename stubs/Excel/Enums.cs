// Stand-in for Microsoft Excel (Microsoft.Office.Interop.Excel): the enumerations' members that Helper names.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlPattern { xlPatternSolid }
    public enum XlHAlign { xlHAlignLeft, xlHAlignRight, xlHAlignCenter }
    public enum XlInsertShiftDirection { xlShiftDown }
    public enum XlBordersIndex { xlEdgeBottom, xlEdgeLeft, xlEdgeRight, xlEdgeTop, xlInsideHorizontal, xlInsideVertical }
    public enum XlBorderWeight { xlThin, xlMedium }
    public enum XlFileFormat { xlWorkbookNormal }
    public enum XlSaveAsAccessMode { xlNoChange }
}
