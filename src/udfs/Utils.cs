/*
 * Two disposable helpers each read an Excel setting in their constructor, change it, and write the
 * saved value back in Dispose, so each should wrap its work in a using block.
 */
using ExcelDna.Integration;

namespace udfs
{

  public class ExcelEchoOffHelper : XlCall, System.IDisposable
  {
    private object oldEcho;
    public ExcelEchoOffHelper()
    {
      oldEcho = Excel(xlfGetWorkspace, 40);
      Excel(xlcEcho, false);
    }

    public void Dispose()
    {
      Excel(xlcEcho, oldEcho);
    }
    
  }

  public class ExcelCalculationManualHelper : XlCall, System.IDisposable
  {
    private object oldCalculationMode;
    public ExcelCalculationManualHelper()
    {
      // The saved value is what Dispose restores, so it must be read before the next call changes
      // the setting.
      oldCalculationMode = Excel(xlfGetDocument, 14);
      Excel(xlcOptionsCalculation, 3);
    }

    public void Dispose()
    {
      Excel(xlcOptionsCalculation, oldCalculationMode);
    }
  }

}
