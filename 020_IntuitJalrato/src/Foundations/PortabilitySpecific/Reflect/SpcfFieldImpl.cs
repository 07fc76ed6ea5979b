using System.Reflection;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using System;


namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect {
  /// <summary>
  /// This wraps one FieldInfo. Null handling follows the constructor wrapper: it throws on use,
  /// hashes to 0, compares unequal and prints as "".
  /// </summary>
  class SpcfFieldImpl : SpcfField {
    private FieldInfo mEncapsulatedField;
    public SpcfFieldImpl(FieldInfo f) { mEncapsulatedField = f; }
    public override SpcfClass DeclaringClass {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
        Type clrDeclaringClass = mEncapsulatedField.DeclaringType;
        return new SpcfClassImpl(clrDeclaringClass);
      }
    }
    public override SpcfClass FieldType {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
        Type clrType = mEncapsulatedField.FieldType;
        return new SpcfClassImpl(clrType);
      }
    }
    ///<summary>
    ///Returns the part of the field's name after the last period, if that part is not empty.
    ///Otherwise, returns the field's full name.
    ///</summary>
    public override string Name {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
        string answer = mEncapsulatedField.Name;
        if (answer != null) {
          int dot = answer.LastIndexOf(".");
          if (dot != -1 && dot + 1 < answer.Length) {
            answer = answer.Substring(dot + 1);
          }
        }
        return answer;
      }
    }
    public override int GetHashCode() {
      if (mEncapsulatedField == null) { return 0; }
      return mEncapsulatedField.GetHashCode();
    }
    public override bool Equals(object obj) {
      if (mEncapsulatedField == null) { return false; }
      if (obj == null) { return false; }
      // Only another SpcfFieldImpl holding an equal FieldInfo counts as equal.
      if (obj is SpcfFieldImpl) {
        FieldInfo fInfo = ((SpcfFieldImpl)obj).ToSpecific();
        if (fInfo == null) { return false; }
        return (this.mEncapsulatedField.Equals(fInfo));
      }
      return false;
    }
    /// <summary>
    /// For a static field obj is ignored. A target of the wrong type surfaces as ArgumentException
    /// and becomes SpcfIllegalArgumentException.
    /// </summary>
    public override object GetValue(object obj) {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
      try {
        return mEncapsulatedField.GetValue(obj);
      } catch (ArgumentException e) {
        throw new SpcfIllegalArgumentException(e);
      } catch (FieldAccessException e) {
        throw new SpcfIllegalAccessException(e);
      }
    }
    ///<summary>Returns true if and only if the field has the final modifier.</summary>
    public override bool IsFinal() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
      // This reports IsLiteral or IsInitOnly, so both const and readonly fields count as final.
      return mEncapsulatedField.IsLiteral || mEncapsulatedField.IsInitOnly;
    }
    ///<summary>Returns true if and only if the field has the private modifier.</summary>
    public override bool IsPrivate() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
      return mEncapsulatedField.IsPrivate;
    }
    ///<summary>Returns true if and only if the field has the public modifier.</summary>
    public override bool IsPublic() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
      return mEncapsulatedField.IsPublic;
    }
    ///<summary>Returns true if and only if the field has the static modifier.</summary>
    public override bool IsStatic() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
      return mEncapsulatedField.IsStatic;
    }
    ///<summary>Sets the value of the field of the object to the new value.
    ///ArgumentException if the new value's type is not compatible with the field's type.
    ///FieldAccessException if the field is not accessible.
    ///</summary>
    public override void SetValue(object obj, object newValue) {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
      try {
        mEncapsulatedField.SetValue(obj, newValue);
      } catch (ArgumentException e) {
        throw new SpcfIllegalArgumentException(e);
      } catch (FieldAccessException e) {
        throw new SpcfIllegalAccessException(e);
      }
    }
    public override string ToString() {
      if (mEncapsulatedField == null) { return ""; }
      return mEncapsulatedField.ToString();
    }
    public FieldInfo ToSpecific() {
      return mEncapsulatedField;
    }

    ///<summary>Returns the type of the specified field in a (possibly) genericized string form</summary>
    public override string GenericType {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
        // This uses the same rewrite as the property and method types, so "Dictionary`2[K,V]"
        // becomes "Dictionary<K,V>", nested generic arguments and array element types included.
        return SpcfPropertyImpl.ToGenericName(mEncapsulatedField.FieldType);
      }
    }

    ///<summary>Returns the annotation of the field of the specified type.</summary>
    public override SpcfAnnotation GetAnnotation(Type type) {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
      SpcfParamValidator.CheckIsNotNull(type, "type");
      // Array of annotations
      SpcfAnnotation[] myAnnotations = this.Annotations;
      foreach (SpcfAnnotation a in myAnnotations) {
        // The type match is exact, and only the first matching attribute is returned.
        if (a.AnnotationType().Equals(type)) {
          return a;
        }
      }
      return null;
    }

    ///<summary>Checks if an annotation of specified type is present on the field</summary>
    public override bool IsAnnotationPresent(Type type) {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
      SpcfParamValidator.CheckIsNotNull(type, "type");
      if (GetAnnotation(type) == null) {
        return false;
      } else {
        return true;
      }
    }

    ///<summary>Returns a set of annotations associated with the field</summary>
    public override SpcfAnnotation[] Annotations {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedField, "encapsulated field");
        object[] annotations = mEncapsulatedField.GetCustomAttributes(true);
        SpcfAnnotation[] myAnnotations = new SpcfAnnotation[annotations.Length];
        for (int i = 0; i < annotations.Length; i++) {
          myAnnotations[i] = new SpcfAnnotationImpl((Attribute)annotations[i]);
        }
        return myAnnotations;
      }
    }
  }
}
