using System;
using System.Reflection;

using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect {
  /// <summary>
  /// This wraps one MethodInfo. Null handling matches the other wrappers. EncapsulatedMethod throws
  /// on null, but ToSpecific returns the field unchecked.
  /// </summary>
  class SpcfMethodImpl : SpcfMethod {
    private MethodInfo mEncapsulatedMethod;
    public SpcfMethodImpl(MethodInfo c) { mEncapsulatedMethod = c; }
    ///<summary>
    ///Returns the part of the Method's name after the last period, if that part is not empty.
    ///Otherwise, returns the Method's full name.
    ///</summary>
    public override string Name {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
        string answer = mEncapsulatedMethod.Name;
        if (answer != null) {
          int dot = answer.LastIndexOf(".");
          if (dot != -1 && dot + 1 < answer.Length) {
            answer = answer.Substring(dot + 1);
          }
        }
        return answer;
      }
    }
    ///<summary>Returns the Method's parameter types.</summary>
    public override SpcfClass[] ParameterTypes {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
        ParameterInfo[] paramTypesCLR = mEncapsulatedMethod.GetParameters();
        // The array's runtime type is SpcfClassImpl[], so storing other SpcfClass kinds in it
        // throws.
        SpcfClass[] answer = new SpcfClassImpl[paramTypesCLR.Length];
        for (int i = 0; i < answer.Length; i++) {
          answer[i] = new SpcfClassImpl(paramTypesCLR[i].ParameterType);
        }
        return answer;
      }
    }
    ///<summary>Returns the class in which the Method was declared.</summary>
    public override SpcfClass DeclaringClass {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
        Type clrDeclaringClass = mEncapsulatedMethod.DeclaringType;
        return new SpcfClassImpl(clrDeclaringClass);
      }
    }
    public override int GetHashCode() {
      if (mEncapsulatedMethod == null) { return 0; }
      return mEncapsulatedMethod.GetHashCode();
    }
    ///<summary>Returns true iff the Method has the abstract modifier.</summary>
    public override bool IsAbstract() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
      return mEncapsulatedMethod.IsAbstract;
    }
    ///<summary>Returns true iff the Method has the final modifier.</summary>
    public override bool IsFinal() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
      return mEncapsulatedMethod.IsFinal;
    }
    ///<summary>Returns true iff the Method has the private modifier.</summary>
    public override bool IsPrivate() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
      return mEncapsulatedMethod.IsPrivate;
    }
    ///<summary>Returns true iff the Method has the public modifier.</summary>
    public override bool IsPublic() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
      return mEncapsulatedMethod.IsPublic;
    }
    ///<summary>Returns true iff the Method has the static modifier.</summary>
    public override bool IsStatic() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
      return mEncapsulatedMethod.IsStatic;
    }
    ///<summary>
    ///Invokes the Method on <code>obj</code> with <code>args</code>.
    ///If the return type is void, returns null.
    ///Throws SpcfIllegalAccessException if the Method is not accessible,
    ///SpcfIllegalArgumentException if the target or the arguments do not match the Method,
    ///and SpcfInvocationTargetException if the Method itself throws.
    ///</summary>
    public override object Invoke(object obj, object[] args) {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
      object answer = null;
      try {
        answer = mEncapsulatedMethod.Invoke(obj, args);
      } catch (MemberAccessException e) {
        throw new SpcfIllegalAccessException(e);
      } catch (TargetException e) {
        throw new SpcfIllegalArgumentException(e);
      } catch (TargetParameterCountException e) {
        throw new SpcfIllegalArgumentException(e);
      } catch (TargetInvocationException e) {
        throw new SpcfInvocationTargetException(e);
      } catch (ArgumentException e) {
        throw new SpcfIllegalArgumentException(e);
      }
      return answer;
    }
    ///<summary>Returns a string representation of the Method.</summary>
    public override string ToString() {
      if (mEncapsulatedMethod == null) { return ""; }
      return mEncapsulatedMethod.ToString();
    }
    ///<summary>Returns the class that represents the return type of the method.</summary>
    public override SpcfClass ReturnType {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
        return new SpcfClassImpl(mEncapsulatedMethod.ReturnType);
      }
    }
    ///<summary>Compares the Methods.</summary>
    public override bool Equals(object obj) {
      if (mEncapsulatedMethod == null) { return false; }
      if (obj == null) { return false; }
      // Only another SpcfMethodImpl with an equal MethodInfo matches. A wrapper with a null
      // MethodInfo is unequal to everything.
      if (obj is SpcfMethodImpl) {
        MethodInfo cInfo = ((SpcfMethodImpl)obj).ToSpecific();
        if (cInfo == null) { return false; }
        return (this.mEncapsulatedMethod.Equals(cInfo));
      }
      return false;
    }

    ///<summary>Returns a (possibly) genericized string for the return type of this method</summary>
    public override string GenericReturnType {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
        // ReturnParameter.ParameterType is the same type as ReturnType. A void method yields
        // "System.Void", which has no backtick and passes through unchanged.
        // "Nullable`1[System.Int32]" becomes "Nullable<System.Int32>".
        return SpcfPropertyImpl.ToGenericName(mEncapsulatedMethod.ReturnParameter.ParameterType);
      }
    }
    ///<summary>Returns an array of the Method's parameter types' names.</summary>
    public override string[] GenericParameterTypes {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
        ParameterInfo[] paramTypesCLR = mEncapsulatedMethod.GetParameters();
        string[] answer = new string[paramTypesCLR.Length];
        for (int i = 0; i < answer.Length; i++) {
          answer[i] = SpcfPropertyImpl.ToGenericName(paramTypesCLR[i].ParameterType);
        }
        return answer;
      }
    }

    public MethodInfo ToSpecific() {
      return mEncapsulatedMethod;
    }
    ///<summary>Returns true if and only if the Method has type parameters.</summary>
    public override bool IsGenericMethod() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated Method");
      return mEncapsulatedMethod.IsGenericMethod;
    }
    ///<summary>
    ///Returns a string array containing the names of the type arguments of the Method.
    ///</summary>
    public override string[] TypeParameters {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated method");
        // For an open generic method this gives parameter names such as "T". For a closed one it
        // gives the argument types, such as "System.Int32". For a non-generic method it is an
        // empty array.
        Type[] types = mEncapsulatedMethod.GetGenericArguments();
        string[] ret = new string[types.Length];
        for (int i = 0; i < types.Length; i++) {
          ret[i] = types[i].ToString();
        }
        return ret;
      }
    }

    ///<summary>Indicates whether this method is a get or set 
    /// property implementation.</summary>
    public override bool IsPropertyAccessor() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated method");
      // The accessor test needs both the get_/set_ prefix and a property with the remaining name
      // on the declaring class. An ordinary method named "get_X" still counts when a property X
      // exists. Name is already cut after the last period, so explicit interface accessors are
      // tested on the short form.
      if (this.Name.StartsWith("get_") || this.Name.StartsWith("set_")) {
        // Substring(4) removes the four-character prefix, so "get_Count" becomes "Count".
        string propertyName = this.Name.Substring(4);
        SpcfClass declaringSpcfClass = this.DeclaringClass;
        if (declaringSpcfClass.GetProperty(propertyName) != null) {
          return true;
        }
      }
      return false;
    }

    ///<summary>Returns a set of annotations associated with the method</summary>
    public override SpcfAnnotation[] Annotations {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated method");
        // Inherited attributes are included, and each one is assumed to be an Attribute.
        object[] annotations = mEncapsulatedMethod.GetCustomAttributes(true);
        SpcfAnnotation[] myAnnotations = new SpcfAnnotation[annotations.Length];
        for (int i = 0; i < annotations.Length; i++) {
          myAnnotations[i] = new SpcfAnnotationImpl((Attribute)annotations[i]);
        }
        return myAnnotations;
      }
    }

    ///<summary>Returns the annotation of the method of the specified type.</summary>
    public override SpcfAnnotation GetAnnotation(Type type) {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated method");
      SpcfParamValidator.CheckIsNotNull(type, "type");
      // Array of annotations
      SpcfAnnotation[] myAnnotations = this.Annotations;
      // The match is on the exact attribute type, and the first match wins.
      foreach (SpcfAnnotation a in myAnnotations) {
        if (a.AnnotationType().Equals(type)) {
          return a;
        }
      }
      return null;
    }

    ///<summary>Checks if an annotation of specified type is present on the method</summary>
    public override bool IsAnnotationPresent(Type type) {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated method");
      SpcfParamValidator.CheckIsNotNull(type, "type");
      if (GetAnnotation(type) == null) {
        return false;
      } else {
        return true;
      }
    }

    public System.Reflection.MethodInfo EncapsulatedMethod {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedMethod, "encapsulated method");
        return mEncapsulatedMethod;
      }
    }
  }
}
