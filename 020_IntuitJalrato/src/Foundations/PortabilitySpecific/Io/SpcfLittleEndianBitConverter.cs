/*
 * Converts primitive values to and from byte arrays by delegating to System.BitConverter, and
 * reports its byte order as little endian. Each From method returns a new array of the value's
 * width. Each To method validates the buffer against that width at offset 0, then decodes starting
 * at index 0.
 */
using System;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{

  /// <summary>
  ///   <para>
  ///     .NET version of SpcfLittleEndianBitConverter.
  ///   </para>
  /// </summary>
  internal class SpcfLittleEndianBitConverter : SpcfBitConverter
  {

    public override SpcfByteOrderEnum ByteOrder
    {
      get
      {
        return SpcfByteOrderEnum.LittleEndian;
      }
    }

    /// <summary>
    /// Array widths produced: bool 1, char 2, short 2, int 4, float 4, long 8, double 8.
    /// </summary>
    public override byte[] FromBoolean( bool b )
    {
      return BitConverter.GetBytes(b);
    }

    public override byte[] FromChar( char c )
    {
      return BitConverter.GetBytes(c);
    }

    public override byte[] FromDouble( double d )
    {
      return BitConverter.GetBytes(d);
    }

    public override byte[] FromFloat( float f )
    {
      return BitConverter.GetBytes(f);
    }

    public override byte[] FromInt( int i )
    {
      return BitConverter.GetBytes(i);
    }

    public override byte[] FromLong( long l )
    {
      return BitConverter.GetBytes(l);
    }

    public override byte[] FromShort( short s )
    {
      return BitConverter.GetBytes(s);
    }

    public override bool ToBoolean( byte[] buffer )
    {
      // Each To method checks offset 0 with a count equal to the value's width: 1 for bool, 2 for
      // char and short, 4 for float and int, 8 for double and long. Bytes past that width are
      // ignored.
      SpcfParamValidator.CheckArrayParams(buffer, 0, 1);
      return BitConverter.ToBoolean(buffer, 0);
    }

    public override char ToChar( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 2);
      return BitConverter.ToChar(buffer, 0);
    }

    public override double ToDouble( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 8);
      return BitConverter.ToDouble(buffer, 0);
    }

    public override float ToFloat( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 4);
      // ToSingle is the BitConverter name for the 4-byte float conversion.
      return BitConverter.ToSingle(buffer, 0);
    }

    public override int ToInt( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 4);
      return BitConverter.ToInt32(buffer, 0);
    }

    public override long ToLong( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 8);
      return BitConverter.ToInt64(buffer, 0);
    }

    public override short ToShort( byte[] buffer )
    {
      SpcfParamValidator.CheckArrayParams(buffer, 0, 2);
      return BitConverter.ToInt16(buffer, 0);
    }

  }
}
