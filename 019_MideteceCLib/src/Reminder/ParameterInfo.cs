/*
 * One parameter: its name and, when parsed from text, its value.
 */
namespace Midetec.eCLib.Reminder
{
  public class ParameterInfo
  {
    public string ParameterName { get; set; }
    public object Value { get; set; }
  }
}
