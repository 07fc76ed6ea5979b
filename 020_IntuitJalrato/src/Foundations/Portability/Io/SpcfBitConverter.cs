namespace Intuit.Jalrato.Foundations.Portability.Io
{
    using System;
    
    /// <summary>
    /// The SpcfBitConverter converts primitive C# types into byte arrays, and byte arrays into primitive C# types.
    /// 
    /// The converter assumes that the byte arrays it is operating on are in the order defined by SpcfByteOrder
    /// 
    /// Note that "byte" in this class refers to an octet (8 bits) not the C or SpcfPortability "byte" type 
    /// which is 16 bits.
    /// </summary>
    abstract class SpcfBitConverter {

        #region Variables
        
        /// <summary>
        /// SpcfBigEndianBitConverter used for converting bytes to and from primitive types
        /// </summary>
        public readonly static SpcfBitConverter BigEndianBitConverter = SpcfFactory.Instance.CreateBitConverter(SpcfByteOrderEnum.BigEndian);


        /// <summary>
        /// SpcfLittleEndianBitConverter used for converting bytes to and from primitive types
        /// </summary>
        public readonly static SpcfBitConverter LittleEndianBitConverter  = SpcfFactory.Instance.CreateBitConverter(SpcfByteOrderEnum.LittleEndian);

        #endregion

        #region Constructor

        /// <summary>
        /// public constructor
        /// </summary>
        public SpcfBitConverter() {
        } /* SpcfBitConverter() */
        
        /// <summary>
        /// API implementers use this method to instantiate the class
        /// </summary>
        static public SpcfBitConverter CreateInstance(SpcfByteOrderEnum byteOrder) {
            // These are the same factory calls used for the shared static converters, but each
            // call here asks the factory again instead of reusing those fields.
            return SpcfFactory.Instance.CreateBitConverter(byteOrder);
        } /* CreateInstance() */        
        
       #endregion
        
       #region ToNumber methods
          
        /// <summary>
        /// Will convert from a byte array to an Boolean primitive 
        /// </summary>
        /// <param name="buffer">a byte array</param>
        /// <returns>an Boolean</returns>
        public abstract bool ToBoolean(byte[] buffer);
        
        
        /// <summary>
        /// Will convert from a byte array to an char primitive 
        /// </summary>
        /// <param name="buffer">a byte array</param>
        /// <returns>an char</returns>
        public abstract char ToChar(byte[] buffer);


        /// <summary>
        /// Will convert from a byte array to an double primitive 
        /// </summary>
        /// <param name="buffer">a byte array</param>
        /// <returns>an double</returns>
        public abstract double ToDouble(byte[] buffer);
        

        /// <summary>
        /// Will convert from a byte array to an float primitive 
        /// </summary>
        /// <param name="buffer">a byte array</param>
        /// <returns>an float</returns>
        public abstract float ToFloat(byte[] buffer);
        
        
        /// <summary>
        /// Will convert from a byte array to an int primitive 
        /// </summary>
        /// <param name="buffer">a byte array</param>
        /// <returns>an int</returns>
        public abstract int ToInt(byte[] buffer);
        
        
        /// <summary>
        /// Will convert from a byte array to an long primitive 
        /// </summary>
        /// <param name="buffer">a byte array</param>
        /// <returns>an long</returns>
        public abstract long ToLong(byte[] buffer);
        

        /// <summary>
        /// Will convert from a byte array to an short primitive 
        /// </summary>
        /// <param name="buffer">a byte array</param>
        /// <returns>an short</returns>
        public abstract short ToShort(byte[] buffer);
        
       #endregion
        
       #region FromNumber Methods

        /// <summary>
        /// Will convert from a bool primitive to a byte array
        /// </summary>
        /// <param name="b">a bool</param>
        /// <returns>a byte array</returns>
        public abstract byte[] FromBoolean(bool b); 


        /// <summary>
        /// Will convert from a char primitive to a byte array
        /// </summary>
        /// <param name="c">a char</param>
        /// <returns>a byte array</returns>
        public abstract byte[] FromChar(char c); 

        
        /// <summary>
        /// Will convert from a double primitive to a byte array
        /// </summary>
        /// <param name="d">a double</param>
        /// <returns>a byte array</returns>
        public abstract byte[] FromDouble(double d);
        
        
        /// <summary>
        /// Will convert from a float primitive to a byte array
        /// </summary>
        /// <param name="f">a float</param>
        /// <returns>a byte array</returns>
        public abstract byte[] FromFloat(float f); 
        
        
        /// <summary>
        /// Will convert from a int primitive to a byte array
        /// </summary>
        /// <param name="i">an int</param>
        /// <returns>a byte array</returns>
        public abstract byte[] FromInt(int i); 
        
        
        /// <summary>
        /// Will convert from a long primitive to a byte array
        /// </summary>
        /// <param name="l">an long</param>
        /// <returns>a byte array</returns>
        public abstract byte[] FromLong(long l);
        
        
        /// <summary>
        /// Will convert from a short primitive to a byte array
        /// </summary>
        /// <param name="s">an short</param>
        /// <returns>a byte array</returns>
        public abstract byte[] FromShort(short s); 
       #endregion
       

       #region Properties
        /// <summary>
        /// answers with the endianness being used by the converter
        /// </summary>
        public abstract SpcfByteOrderEnum ByteOrder{ get; }

       #endregion
    }
}
