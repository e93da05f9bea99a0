using System;
using System.Collections.Generic;
using System.Text;

namespace Ellalin.Metrology.Can.Configuration {

  /// <summary>
  /// Converts CAN data to and from the string representation.
  /// </summary>
  public sealed class DictionaryEntryConverter {

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <remarks>
    /// Private constructor because this class is all static.
    /// </remarks>
    private DictionaryEntryConverter() {
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Boolean"/> data to boolean value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// boolean value equivalent to the <see cref="DictionaryEntryDataType.Boolean"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    public static bool ParseBool(string value) {
      uint newVal = UInt32.Parse(value);
      if (1 == newVal)
        return true;
      else if (0 == newVal)
        return false;
      else {
        string error = string.Format("[DictionaryEntryConverter.ParseBool] invalid string: [{0}]", value);
        throw new OverflowException(error);
      }
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Integer8"/> data to a
    /// 8-bit signed integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// sbyte value equivalent to the <see cref="DictionaryEntryDataType.Integer8"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    [CLSCompliant(false)]
    public static sbyte ParseSByte(string value) {
      sbyte convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToSByte(value, 10);
      }
      else {
        convertedValue = Convert.ToSByte(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Integer16"/> data to a
    /// 16-bit signed integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// short value equivalent to the <see cref="DictionaryEntryDataType.Integer16"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    public static Int16 ParseInt16(string value) {
      Int16 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToInt16(value, 10);
      }
      else {
        convertedValue = Convert.ToInt16(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Integer32"/> data to a
    /// 32-bit signed integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// int value equivalent to the <see cref="DictionaryEntryDataType.Integer32"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    public static Int32 ParseInt32(string value) {
      Int32 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToInt32(value, 10);
      }
      else {
        convertedValue = Convert.ToInt32(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned8"/> data to a
    /// 8-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// byte value equivalent to the <see cref="DictionaryEntryDataType.Unsigned8"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    public static byte ParseByte(string value) {
      byte convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToByte(value, 10);
      }
      else {
        convertedValue = Convert.ToByte(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned16"/> data to a
    /// 16-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// ushort value equivalent to the <see cref="DictionaryEntryDataType.Unsigned16"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    [CLSCompliant(false)]
    public static UInt16 ParseUInt16(string value) {
      UInt16 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToUInt16(value, 10);
      }
      else {
        convertedValue = Convert.ToUInt16(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned32"/> data to a
    /// 32-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// int value equivalent to the <see cref="DictionaryEntryDataType.Unsigned32"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    [CLSCompliant(false)]
    public static UInt32 ParseUInt32(string value) {
      UInt32 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToUInt32(value, 10);
      }
      else {
        convertedValue = Convert.ToUInt32(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Real32"/> data to a
    /// 32-bit float value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// single value equivalent to the <see cref="DictionaryEntryDataType.Real32"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    public static float ParseSingle(string value) {
      //for this type, we do not allow user to specify value
      //as hex
      CheckValue(value);
      return float.Parse(value);
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.OctetString"/> data to a
    /// byte array value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// byte array value equivalent to the <see cref="DictionaryEntryDataType.OctetString"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    public static byte[] ParseOctetString(string value) {
      CheckValue(value);
      if (value.Length % 2 == 1) {
        throw new FormatException("value not in correct format.");
      }
      byte[] convertedValue = new byte[value.Length / 2];
      for (int i = 0; i < convertedValue.Length; i++) {
        convertedValue[i] = Convert.ToByte(value.Substring(i * 2, 2), 16);
      }

      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Integer64"/> data to a
    /// 64-bit signed integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// long value equivalent to the <see cref="DictionaryEntryDataType.Integer64"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    public static Int64 ParseInt64(string value) {
      Int64 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToInt64(value, 10);
      }
      else {
        convertedValue = Convert.ToInt64(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned64"/> data to a
    /// 64-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// ulong value equivalent to the <see cref="DictionaryEntryDataType.Unsigned64"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    [CLSCompliant(false)]
    public static UInt64 ParseUInt64(string value) {
      UInt64 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToUInt64(value, 10);
      }
      else {
        convertedValue = Convert.ToUInt64(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Integer24"/> data to a
    /// 24-bit signed integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// int value equivalent to the <see cref="DictionaryEntryDataType.Integer24"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    public static Int32 ParseInt24(string value) {
      Int32 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToInt32(value, 10);
      }
      else {
        convertedValue = Convert.ToInt32(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned24"/> data to a
    /// 24-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// uint value equivalent to the <see cref="DictionaryEntryDataType.Unsigned24"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    [CLSCompliant(false)]
    public static UInt32 ParseUInt24(string value) {
      UInt32 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToUInt32(value, 10);
      }
      else {
        convertedValue = Convert.ToUInt32(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Integer40"/> data to a
    /// 40-bit signed integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// long value equivalent to the <see cref="DictionaryEntryDataType.Integer40"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    public static Int64 ParseInt40(string value) {
      Int64 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToInt64(value, 10);
      }
      else {
        convertedValue = Convert.ToInt64(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned40"/> data to a
    /// 40-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// ulong value equivalent to the <see cref="DictionaryEntryDataType.Unsigned40"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    [CLSCompliant(false)]
    public static UInt64 ParseUInt40(string value) {
      UInt64 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToUInt64(value, 10);
      }
      else {
        convertedValue = Convert.ToUInt64(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Integer56"/> data to a
    /// 56-bit signed integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// long value equivalent to the <see cref="DictionaryEntryDataType.Integer56"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    public static Int64 ParseInt56(string value) {
      Int64 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToInt64(value, 10);
      }
      else {
        convertedValue = Convert.ToInt64(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned56"/> data to a
    /// 56-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// ulong value equivalent to the <see cref="DictionaryEntryDataType.Unsigned56"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    [CLSCompliant(false)]
    public static UInt64 ParseUInt56(string value) {
      UInt64 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToUInt64(value, 10);
      }
      else {
        convertedValue = Convert.ToUInt64(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned48"/> data to a
    /// 48-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// ulong value equivalent to the 
    /// <see cref="DictionaryEntryDataType.Unsigned48"/> 
    /// value of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">Thrown if value is a null reference.</exception>
    [CLSCompliant(false)]
    public static UInt64 ParseUInt48(string value) {
      UInt64 convertedValue;
      CheckValue(value);
      string[] val = value.Split("x".ToCharArray(), 2);
      if (1 == val.Length) {
        convertedValue = Convert.ToUInt64(value, 10);
      }
      else {
        convertedValue = Convert.ToUInt64(val[1], 16);
      }
      return convertedValue;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Boolean"/> data to boolean value.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <param name="result">
    /// The output of the parsing operation.  If parsing fails then result is
    /// equal to defaultValue.
    /// </param>
    /// <param name="defaultValue">
    /// Value to store as the default value.
    /// </param>
    /// <returns>
    /// true if the parsing operation was successful.
    /// </returns>
    public static bool TryParseBool(string value, out bool result, bool defaultValue) {
      bool success = false;
      result = defaultValue;
      try {
        result = ParseBool(value);
        success = true;
      }
      catch (FormatException) {
      }
      catch (OverflowException) {
      }
      catch (ArgumentNullException) {
      }
      return success;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Integer16"/> data to a
    /// 16-bit signed integer value.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <param name="result">
    /// The output of the parsing operation.  If parsing fails then result is
    /// equal to defaultValue.
    /// </param>
    /// <param name="defaultValue">
    /// Value to store as the default value.
    /// </param>
    /// <returns>
    /// true if the parsing operation was successful.
    /// </returns>
    public static bool TryParseInt16(string value, out Int16 result, Int16 defaultValue) {
      result = defaultValue;
      bool success = false;
      try {
        result = ParseInt16(value);
        success = true;
      }
      catch (FormatException) {
      }
      catch (OverflowException) {
      }
      catch (ArgumentNullException) {
      }
      return success;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Integer32"/> data to a
    /// 32-bit signed integer value.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <param name="result">
    /// The output of the parsing operation.  If parsing fails then result is
    /// equal to defaultValue.
    /// </param>
    /// <param name="defaultValue">
    /// Value to store as the default value.
    /// </param>
    /// <returns>
    /// true if the parsing operation was successful.
    /// </returns>
    public static bool TryParseInt32(string value, out Int32 result, Int32 defaultValue = 0) {
      result = defaultValue;
      bool success = false;
      try {
        result = ParseInt32(value);
        success = true;
      }
      catch (FormatException) {
      }
      catch (OverflowException) {
      }
      catch (ArgumentNullException) {
      }
      return success;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned16"/> data to a
    /// 16-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <param name="result">
    /// The output of the parsing operation.  If parsing fails then result is
    /// equal to defaultValue.
    /// </param>
    /// <param name="defaultValue">
    /// Value to store as the default value.
    /// </param>
    /// <returns>
    /// true if the parsing operation was successful.
    /// </returns>
    [CLSCompliant(false)]
    public static bool TryParseUInt16(string value, out UInt16 result, UInt16 defaultValue) {
      result = defaultValue;
      bool success = false;
      try {
        result = ParseUInt16(value);
        success = true;
      }
      catch (FormatException) {
      }
      catch (OverflowException) {
      }
      catch (ArgumentNullException) {
      }
      return success;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned32"/> data to a
    /// 32-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <param name="result">
    /// The output of the parsing operation.  If parsing fails then result is
    /// equal to defaultValue.
    /// </param>
    /// <param name="defaultValue">
    /// Value to store as the default value.
    /// </param>
    /// <returns>
    /// true if the parsing operation was successful.
    /// </returns>
    [CLSCompliant(false)]
    public static bool TryParseUInt32(string value, out UInt32 result, UInt32 defaultValue = 0) {
      result = defaultValue;
      bool success = false;
      try {
        result = ParseUInt32(value);
        success = true;
      }
      catch (FormatException) {
      }
      catch (OverflowException) {
      }
      catch (ArgumentNullException) {
      }
      return success;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Real32"/> data to a
    /// 32-bit float value.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <param name="result">
    /// The output of the parsing operation.  If parsing fails then result is
    /// equal to defaultValue.
    /// </param>
    /// <param name="defaultValue">
    /// Value to store as the default value.
    /// </param>
    /// <returns>
    /// true if the parsing operation was successful.
    /// </returns>
    public static bool TryParseSingle(string value, out float result, float defaultValue) {
      result = defaultValue;
      bool success = false;
      try {
        //for this type, we do not allow user to specify value
        //as hex
        result = ParseSingle(value);
        success = true;
      }
      catch (FormatException) {
      }
      catch (OverflowException) {
      }
      catch (ArgumentNullException) {
      }
      return success;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned64"/> data to a
    /// 64-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <param name="result">
    /// The output of the parsing operation.  If parsing fails then result is
    /// equal to defaultValue.
    /// </param>
    /// <param name="defaultValue">
    /// Value to store as the default value.
    /// </param>
    /// <returns>
    /// true if the parsing operation was successful.
    /// </returns>
    [CLSCompliant(false)]
    public static bool TryParseUInt64(string value, out UInt64 result, UInt64 defaultValue) {
      result = defaultValue;
      bool success = false;
      try {
        result = ParseUInt64(value);
        success = true;
      }
      catch (FormatException) {
      }
      catch (OverflowException) {
      }
      catch (ArgumentNullException) {
      }
      return success;
    }

    /// <summary>
    /// Convert from string representation of the 
    /// <see cref="DictionaryEntryDataType.Unsigned48"/> data to a
    /// 48-bit unsigned integer value.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <param name="result">
    /// The output of the parsing operation.  If parsing fails then result is
    /// equal to defaultValue.
    /// </param>
    /// <param name="defaultValue">
    /// Value to store as the default value.
    /// </param>
    /// <returns>
    /// true if the parsing operation was successful.
    /// </returns>
    [CLSCompliant(false)]
    public static bool TryParseUInt48(string value, out UInt64 result, UInt64 defaultValue) {
      result = defaultValue;
      bool success = false;
      try {
        UInt64 tempResult = ParseUInt64(value);
        if (tempResult <= 0xFFFFFFFFFFFFUL) {
          result = tempResult;
          success = true;
        }
        else {
          result = defaultValue;
        }
      }
      catch (FormatException) {
      }
      catch (OverflowException) {
      }
      catch (ArgumentNullException) {
      }
      return success;
    }

    /// <summary>
    /// Convert boolean value to string representation in the canonical format.
    /// </summary>
    /// <param name="value">Boolean value to convert.</param>
    /// <returns>
    /// Canonical string representation of the boolean value.
    /// </returns>
    public static string ToString(bool value) {
      if (value) {
        return "1";
      }
      else {
        return "0";
      }
    }

    /// <summary>
    /// Convert an 32-bit signed integer value to the 
    /// string representation in the canonical format.
    /// </summary>
    /// <param name="value">The integer to convert.</param>
    /// <returns>
    /// Canonical string representation of the integer value.
    /// </returns>
    public static string ToString(int value) {
      return string.Format("0x{0}", value.ToString("X"));
    }

    /// <summary>
    /// Convert an 8-bit unsigned integer value to the 
    /// string representation in the canonical format.
    /// </summary>
    /// <param name="value">The integer to convert.</param>
    /// <returns>
    /// Canonical string representation of the integer value.
    /// </returns>
    public static string ToString(byte value) {
      return string.Format("0x{0}", value.ToString("X"));
    }

    /// <summary>
    /// Convert an 16-bit unsigned integer value to the 
    /// string representation in the canonical format.
    /// </summary>
    /// <param name="value">The integer to convert.</param>
    /// <returns>
    /// Canonical string representation of the integer value.
    /// </returns>
    [CLSCompliant(false)]
    public static string ToString(ushort value) {
      return string.Format("0x{0}", value.ToString("X"));
    }

    /// <summary>
    /// Convert an 32-bit unsigned integer value to the 
    /// string representation in the canonical format.
    /// </summary>
    /// <param name="value">The integer to convert.</param>
    /// <returns>
    /// Canonical string representation of the integer value.
    /// </returns>
    [CLSCompliant(false)]
    public static string ToString(uint value) {
      return string.Format("0x{0}", value.ToString("X"));
    }

    /// <summary>
    /// Convert an 64-bit unsigned integer value to the 
    /// string representation in the canonical format.
    /// </summary>
    /// <param name="value">The integer to convert.</param>
    /// <returns>
    /// Canonical string representation of the integer value.
    /// </returns>
    [CLSCompliant(false)]
    public static string ToString(ulong value) {
      return string.Format("0x{0}", value.ToString("X"));
    }

    /// <summary>
    /// Convert an 64-bit signed integer value to the 
    /// string representation in the canonical format.
    /// </summary>
    /// <param name="value">The integer to convert.</param>
    /// <returns>
    /// Canonical string representation of the integer value.
    /// </returns>
    [CLSCompliant(false)]
    public static string ToString(long value) {
      return string.Format("0x{0}", value.ToString("X"));
    }

    /// <summary>
    /// Convert array of bytes to the string representation in 
    /// the canonical format.
    /// </summary>
    /// <param name="type">The type, of the data in the byte array.</param>
    /// <param name="value">Byte array representation of the datain a dictionary entry.</param>
    /// <param name="format">Format of the output string.</param>
    /// <returns>
    /// Canonical string representation of the dictionary entry 
    /// byte array.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// Thrown if <paramref name="type"/> is an unknown 
    /// dicitonary data type.
    /// </exception>
    public static string ToString(
      DictionaryEntryDataType type,
      byte[] value,
      string format) {
      if (null == value) {
        throw new ArgumentNullException("value", "byte array representation of dictionary entry is a null reference.");
      }
      string formatString = format;
      switch (type) {
        case DictionaryEntryDataType.Boolean:
          return ToString(Convert.ToBoolean(value[0]));

        case DictionaryEntryDataType.Integer16:
          if (0 == string.Compare(formatString, "x", true)) {
            return ToString(BitConverter.ToInt16(value, 0));
          }
          else {
            return BitConverter.ToInt16(value, 0).ToString();
          }

        case DictionaryEntryDataType.Integer32:
          if (0 == string.Compare(formatString, "x", true)) {
            return ToString(BitConverter.ToInt32(value, 0));
          }
          else {
            return BitConverter.ToInt32(value, 0).ToString();
          }

        case DictionaryEntryDataType.Integer64:
          if (0 == string.Compare(formatString, "x", true)) {
            return ToString(BitConverter.ToInt64(value, 0));
          }
          else {
            return BitConverter.ToInt64(value, 0).ToString();
          }

        case DictionaryEntryDataType.Integer8:
          sbyte signedByteValue = (sbyte)value[0];
          return signedByteValue.ToString();

        case DictionaryEntryDataType.Unsigned16:
          if (0 == string.Compare(formatString, "x", true)) {
            return ToString(BitConverter.ToUInt16(value, 0));
          }
          else {
            return BitConverter.ToUInt16(value, 0).ToString();
          }

        case DictionaryEntryDataType.Unsigned32:
          if (0 == string.Compare(formatString, "x", true)) {
            return ToString(BitConverter.ToUInt32(value, 0));
          }
          else {
            return BitConverter.ToUInt32(value, 0).ToString();
          }

        case DictionaryEntryDataType.Unsigned64:
          if (0 == string.Compare(formatString, "x", true)) {
            return ToString(BitConverter.ToUInt64(value, 0));
          }
          else {
            ulong convertedValue = BitConverter.ToUInt64(value, 0);
            return convertedValue.ToString();
          }

        case DictionaryEntryDataType.Unsigned8:
          if (0 == string.Compare(formatString, "x", true)) {
            return ToString(value[0]);
          }
          else {
            return value[0].ToString();
          }

        case DictionaryEntryDataType.VisibleString:
          string convertedVisibleValue = Encoding.ASCII.GetString(value);
          return convertedVisibleValue.TrimEnd(new char[] { '\0' }).Trim();

        case DictionaryEntryDataType.OctetString:
          
          System.Text.StringBuilder builder = new System.Text.StringBuilder(value.Length * 2);
          for (int i = 0; i < value.Length; i++) {
            builder.Append(value[i].ToString("X2"));
          }
          return builder.ToString();

        case DictionaryEntryDataType.Real32:
          return BitConverter.ToSingle(value, 0).ToString();

        case DictionaryEntryDataType.Real64:
          return BitConverter.ToDouble(value, 0).ToString();

        case DictionaryEntryDataType.Integer24:
        case DictionaryEntryDataType.Integer40:
        case DictionaryEntryDataType.Integer56:
        case DictionaryEntryDataType.Unsigned24:
        case DictionaryEntryDataType.Unsigned40:
        case DictionaryEntryDataType.Unsigned56:
          object convertedObject = ConvertToObject(type, value);
          if (0 == string.Compare(formatString, "x", true)) {
            return string.Format("0x{0:X}", convertedObject);
          }
          else {
            return convertedObject.ToString();
          }

        case DictionaryEntryDataType.Unsigned48:
          byte[] tempResult = new byte[8];   //unsigned48
          value.CopyTo(tempResult, 0);
          tempResult[6] = tempResult[7] = 0;
          if (0 == string.Compare(formatString, "x", true)) {
            return ToString(BitConverter.ToUInt64(tempResult, 0));
          }
          else {
            return BitConverter.ToUInt64(tempResult, 0).ToString();
          }

        default:
          string error = string.Format("[DictionaryEntryConvert.ToString] unknown dictionary data type [{0}]", type);
          throw new ArgumentException(error, "type");
      }  //end switch
    }

    /// <summary>
    /// Convert string representation of the dictionary entry value to
    /// the byte array representation.
    /// </summary>
    /// <param name="type">
    /// the destination data type as an <see cref="UInt16"/>.
    /// </param>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// byte array representation of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">
    /// Thrown if <paramref name="type"/> has a value that does not pertain to 
    /// one of teh <see cref="DictionaryEntryDataType"/> enumeration values.
    /// </exception>
    [CLSCompliant(false)]
    public static byte[] GetBytes(ushort type, string value) {
      return GetBytes((DictionaryEntryDataType)type, value);
    }

    /// <summary>
    /// Convert string representation of the dictionary entry value to
    /// the byte array representation.
    /// </summary>
    /// <param name="type">The destination data type.</param>
    /// <param name="value">The string to convert form.</param>
    /// <returns>
    /// byte array representation of the string.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    /// <exception cref="FormatException">value is in a bad format.</exception>
    /// <exception cref="OverflowException">Thrown if data is out of range.</exception>
    /// <exception cref="ArgumentException">
    /// Thrown if <paramref name="type"/> has a value that does not pertain to 
    /// one of teh <see cref="DictionaryEntryDataType"/> enumeration values.
    /// </exception>
    public static byte[] GetBytes(DictionaryEntryDataType type, string value) {
      CheckValue(value);
      switch (type) {
        case DictionaryEntryDataType.Boolean:
          return BitConverter.GetBytes(ParseBool(value));

        case DictionaryEntryDataType.Integer16:
          return BitConverter.GetBytes(ParseInt16(value));

        case DictionaryEntryDataType.Integer32:
          return BitConverter.GetBytes(ParseInt32(value));

        case DictionaryEntryDataType.Integer64:
          return BitConverter.GetBytes(ParseInt64(value));

        case DictionaryEntryDataType.Integer8:
          return new byte[] { BitConverter.GetBytes(ParseSByte(value))[0] };

        case DictionaryEntryDataType.Unsigned16:

          return BitConverter.GetBytes(ParseUInt16(value));

        case DictionaryEntryDataType.Unsigned32:

          return BitConverter.GetBytes(ParseUInt32(value));

        case DictionaryEntryDataType.Unsigned64:
          return BitConverter.GetBytes(ParseUInt64(value));

        case DictionaryEntryDataType.Unsigned8:
          return new byte[] { ParseByte(value) };

        case DictionaryEntryDataType.VisibleString:
          return Encoding.ASCII.GetBytes(value);

        case DictionaryEntryDataType.OctetString:
          return ParseOctetString(value);

        case DictionaryEntryDataType.Real32:
          return BitConverter.GetBytes(float.Parse(value));

        case DictionaryEntryDataType.Real64:
          return BitConverter.GetBytes(double.Parse(value));

        case DictionaryEntryDataType.Integer24:
          Int32 parsedInt24 = ParseInt24(value);
          if (parsedInt24 < -0x800000 || parsedInt24 > 0xFFFFFF) {
            throw new OverflowException("value is out of range for a 24-bit integer.");
          }
          byte[] tempResult = BitConverter.GetBytes(parsedInt24);
          byte[] returnValue = new byte[3];
          for (int i = 0; i < 3; i++) {
            returnValue[i] = tempResult[i];
          }
          return returnValue;

        case DictionaryEntryDataType.Unsigned24:
          byte[] tempResult1 = BitConverter.GetBytes(ParseUInt24(value));
          byte[] returnValue1 = new byte[3];
          for (int i = 0; i < 3; i++) {
            returnValue1[i] = tempResult1[i];
          }
          return returnValue1;

        case DictionaryEntryDataType.Integer40:
          byte[] tempResult2 = BitConverter.GetBytes(ParseInt40(value));
          byte[] returnValue2 = new byte[5];
          for (int i = 0; i < 5; i++) {
            returnValue2[i] = tempResult2[i];
          }
          return returnValue2;

        case DictionaryEntryDataType.Unsigned40:
          byte[] tempResult3 = BitConverter.GetBytes(ParseUInt40(value));
          byte[] returnValue3 = new byte[5];
          for (int i = 0; i < 5; i++) {
            returnValue3[i] = tempResult3[i];
          }
          return returnValue3;

        case DictionaryEntryDataType.Integer56:
          byte[] tempResult4 = BitConverter.GetBytes(ParseInt56(value));
          byte[] returnValue4 = new byte[7];
          for (int i = 0; i < 7; i++) {
            returnValue4[i] = tempResult4[i];
          }
          return returnValue4;

        case DictionaryEntryDataType.Unsigned56:
          byte[] tempResult5 = BitConverter.GetBytes(ParseUInt56(value));
          byte[] returnValue5 = new byte[7];
          for (int i = 0; i < 7; i++) {
            returnValue5[i] = tempResult5[i];
          }
          return returnValue5;

        case DictionaryEntryDataType.Unsigned48:
          byte[] tempResult1_unsigned48 = BitConverter.GetBytes(ParseUInt48(value));
          byte[] returnValue6 = new byte[6];
          for (int i = 0; i < 6; i++) {
            returnValue6[i] = tempResult1_unsigned48[i];
          }
          return returnValue6;

        default:
          string error = string.Format("[DictionaryEntryConvert.GetBytes] cannot convert from [{0}] type", type);
          throw new ArgumentException(error);
      }
    }

    /// <summary>
    /// Get the size in bytes, of a dictionary entry type.
    /// </summary>
    /// <param name="type">The dictionary entry type.</param>
    /// <returns>
    /// Number of bytes required to store the dictionary entry type, or
    /// zero if the size of the dictionary type is not known.
    /// </returns>
    public static int SizeInBytes(DictionaryEntryDataType type) {
      return SizeInBits(type) / 8;
    }

    /// <summary>
    /// Get the size in bytes, of a dictionary entry type.
    /// </summary>
    /// <param name="type">The type of this dictionary entry, as an <see cref="UInt16"/>.</param>
    /// <returns>
    /// Number of bytes required to store the dictionary entry type, or
    /// zero if the size of the dictionary type is not known.
    /// </returns>
    [CLSCompliant(false)]
    public static int SizeInBytes(ushort type) {
      return SizeInBits((DictionaryEntryDataType)type) / 8;
    }

    /// <summary>
    /// Get the size in bits, of a dictionary entry type.
    /// </summary>
    /// <param name="type">The type of this dictionary entry, as an <see cref="UInt16"/>.</param>
    /// <returns>
    /// Number of bits required to store the dictionary entry type, or
    /// zero if the size of the dictionary type is not known.
    /// </returns>
    [CLSCompliant(false)]
    public static int SizeInBits(ushort type) {
      return SizeInBits((DictionaryEntryDataType)type);
    }

    /// <summary>
    /// Get the size in bits, of a dictionary entry type.
    /// </summary>
    /// <param name="type">The dictionary entry type.</param>
    /// <returns>
    /// Number of bits required to store the dictionary entry type, or
    /// zero if the size of the dictionary type is not known.
    /// </returns>
    public static int SizeInBits(DictionaryEntryDataType type) {
      int result;

      switch (type) {
        case DictionaryEntryDataType.Boolean:
        case DictionaryEntryDataType.Integer8:
        case DictionaryEntryDataType.Unsigned8:
          result = 8;
          break;

        case DictionaryEntryDataType.Integer32:
        case DictionaryEntryDataType.Unsigned32:
        case DictionaryEntryDataType.Real32:
          result = 32;
          break;

        case DictionaryEntryDataType.Real64:
        case DictionaryEntryDataType.Integer64:
        case DictionaryEntryDataType.Unsigned64:
          result = 64;
          break;

        case DictionaryEntryDataType.Integer16:
        case DictionaryEntryDataType.Unsigned16:
          result = 16;
          break;

        case DictionaryEntryDataType.Unsigned48:
          result = 48;
          break;

        case DictionaryEntryDataType.VisibleString:
        case DictionaryEntryDataType.OctetString:
          result = 2048;
          break;

        default:
          result = 0;
          break;
      }

      return result;
    }

    /// <summary>
    /// Convert a dictionary byte array entry to its object representation.
    /// </summary>
    /// <param name="type">The type of the dictionary entry.</param>
    /// <param name="value">
    /// The dictionary entry value in byte array format.
    /// </param>
    /// <returns>
    /// Object wrapper containing the dictionary entry data.
    /// </returns>
    /// <exception cref="ArgumentException">
    /// Thrown if <paramref name="type"/> contains an unkown DictionaryEntryDataType.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// Thrown if value is a null reference.
    /// </exception>
    public static object ConvertToObject(DictionaryEntryDataType type, byte[] value) {
      if (value == null) {
        throw new ArgumentNullException("value", "value cannot be a null reference.");
      }

      switch (type) {
        case DictionaryEntryDataType.Boolean:
          return Convert.ToBoolean(value[0]);

        case DictionaryEntryDataType.Integer16:
          return BitConverter.ToInt16(value, 0);

        case DictionaryEntryDataType.Integer32:
          return BitConverter.ToInt32(value, 0);

        case DictionaryEntryDataType.Integer64:
          return BitConverter.ToInt64(value, 0);

        case DictionaryEntryDataType.Integer8:
          return (sbyte)value[0];

        case DictionaryEntryDataType.Unsigned16:
          return BitConverter.ToUInt16(value, 0);

        case DictionaryEntryDataType.Unsigned32:
          return BitConverter.ToUInt32(value, 0);

        case DictionaryEntryDataType.Unsigned64:
          return BitConverter.ToUInt64(value, 0);

        case DictionaryEntryDataType.Unsigned8:
          return value[0];

        case DictionaryEntryDataType.VisibleString:
          return Encoding.ASCII.GetString(value);

        case DictionaryEntryDataType.OctetString:
          return value;

        case DictionaryEntryDataType.Real32:
          return BitConverter.ToSingle(value, 0);

        case DictionaryEntryDataType.Real64:
          return BitConverter.ToDouble(value, 0);

        case DictionaryEntryDataType.Integer24:
          byte[] tempSigned24 = new byte[4];
          value.CopyTo(tempSigned24, 0);
          tempSigned24[3] = (byte)((tempSigned24[2] & 0x80) != 0 ? 0xFF : 0);
          return BitConverter.ToInt32(tempSigned24, 0);

        case DictionaryEntryDataType.Integer40:
          byte[] tempSigned40 = new byte[8];
          value.CopyTo(tempSigned40, 0);
          tempSigned40[5] = tempSigned40[6] = tempSigned40[7] = (byte)((tempSigned40[4] & 0x80) != 0 ? 0xFF : 0);
          return BitConverter.ToInt64(tempSigned40, 0);

        case DictionaryEntryDataType.Integer56:
          byte[] tempSigned56 = new byte[8];
          value.CopyTo(tempSigned56, 0);
          tempSigned56[7] = (byte)((tempSigned56[6] & 0x80) != 0 ? 0xFF : 0);
          return BitConverter.ToInt64(tempSigned56, 0);

        case DictionaryEntryDataType.Unsigned24:
          byte[] tempUnsigned24 = new byte[4];
          value.CopyTo(tempUnsigned24, 0);
          tempUnsigned24[3] = 0;
          return BitConverter.ToUInt32(tempUnsigned24, 0);

        case DictionaryEntryDataType.Unsigned40:
          byte[] tempUnsigned40 = new byte[8];
          value.CopyTo(tempUnsigned40, 0);
          tempUnsigned40[5] = tempUnsigned40[6] = tempUnsigned40[7] = 0;
          return BitConverter.ToUInt64(tempUnsigned40, 0);

        case DictionaryEntryDataType.Unsigned56:
          byte[] tempUnsigned56 = new byte[8];   //unsigned56
          value.CopyTo(tempUnsigned56, 0);
          tempUnsigned56[7] = 0;
          return BitConverter.ToUInt64(tempUnsigned56, 0);

        case DictionaryEntryDataType.Unsigned48:
          byte[] tempUnsigned48 = new byte[8];   //unsigned48
          value.CopyTo(tempUnsigned48, 0);
          tempUnsigned48[6] = tempUnsigned48[7] = 0;
          return BitConverter.ToUInt64(tempUnsigned48, 0);

        default:
          string error = string.Format("[DictionaryEntryConvert.ConvertToObject] unknown dictionary data type [{0}]", type);
          throw new ArgumentException(error);
      }  //end switch
    }
    #region internal methods

    private static void CheckValue(string value) {
      if (null == value) {
        throw new ArgumentNullException("value", "value cannot be a null reference");
      }
      if (0 == value.Length) {
        throw new FormatException("value cannot be the empty string.");
      }
    }
    #endregion
  }
}
