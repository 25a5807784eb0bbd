/*
 * Answered by an H5; GeneratePA builds a roundtrip answered by H2.
 */
using VALLATIA.Portable.Model.Message.Write;

namespace VALLATIA.Portable.Model.Message.Crack
{
  public interface IP5 : IRoundtripMessage<H5>
  {
    IRoundtripMessage<H2> GeneratePA();
  }
}
