using System;
using System.Reflection;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect {
  /// <summary>
  /// This wraps one ConstructorInfo. Every member except GetHashCode, ToString, Equals and
  /// ToSpecific rejects a null wrapped constructor through SpcfParamValidator.
  /// </summary>
  class SpcfConstructorImpl : SpcfConstructor {
    private ConstructorInfo mEncapsulatedConstructor;
    public SpcfConstructorImpl(ConstructorInfo c) { mEncapsulatedConstructor = c; }
    ///<summary>
    ///Returns the part of the constructor's name after the last period, if that part is not empty.
    ///Otherwise, returns the constructor's full name.
    ///</summary>
    public override string Name {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
        string answer = mEncapsulatedConstructor.Name;
        if (answer != null) {
          int dot = answer.LastIndexOf(".");
          // A name ending in a period, such as "A.", has nothing after the dot and is returned
          // whole. Constructor names like ".ctor" reduce to "ctor".
          if (dot != -1 && dot + 1 < answer.Length) {
            answer = answer.Substring(dot + 1);
          }
        }
        return answer;
      }
    }
    ///<summary>Returns the constructor's parameter types.</summary>
    public override SpcfClass[] ParameterTypes {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
        ParameterInfo[] paramTypesCLR = mEncapsulatedConstructor.GetParameters();
        // The array's runtime type is SpcfClassImpl[], so storing any other SpcfClass in the
        // returned array throws ArrayTypeMismatchException.
        SpcfClass[] answer = new SpcfClassImpl[paramTypesCLR.Length];
        for (int i = 0; i < answer.Length; i++) {
          answer[i] = new SpcfClassImpl(paramTypesCLR[i].ParameterType);
        }
        return answer;
      }
    }
    ///<summary>Returns the class in which the constructor was declared.</summary>
    public override SpcfClass DeclaringClass {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
        Type clrDeclaringClass = mEncapsulatedConstructor.DeclaringType;
        return new SpcfClassImpl(clrDeclaringClass);
      }
    }
    public override int GetHashCode() {
      // A wrapper with no constructor hashes to 0 and, in Equals, is unequal to everything,
      // including itself.
      if (mEncapsulatedConstructor == null) { return 0; }
      return mEncapsulatedConstructor.GetHashCode();
    }
    ///<summary>Returns true iff the constructor has the abstract modifier.</summary>
    public override bool IsAbstract() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
      return mEncapsulatedConstructor.IsAbstract;
    }
    public override bool IsFinal() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
      return mEncapsulatedConstructor.IsFinal;
    }
    ///<summary>Returns true iff the constructor has the private modifier.</summary>
    public override bool IsPrivate() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
      return mEncapsulatedConstructor.IsPrivate;
    }
    ///<summary>Returns true iff the constructor has the public modifier.</summary>
    public override bool IsPublic() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
      return mEncapsulatedConstructor.IsPublic;
    }
    ///<summary>Returns true iff the constructor has the static modifier.</summary>
    public override bool IsStatic() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
      return mEncapsulatedConstructor.IsStatic;
    }
    ///<summary>
    ///Creates a new instance by invoking the constructor with <code>args</code>.
    ///Throws SpcfIllegalAccessException if the constructor is not accessible,
    ///SpcfInstantiationException if its class is abstract, SpcfInvocationTargetException
    ///if the constructor itself throws, SpcfIllegalArgumentException if the arguments
    ///do not match, and SpcfSecurityException on a security failure.
    ///</summary>
    public override object Invoke(object[] args) {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
      object answer = null;
      try {
        answer = mEncapsulatedConstructor.Invoke(args);
      } catch (MethodAccessException e) {
        throw new SpcfIllegalAccessException(e);
      } catch (MemberAccessException e) {
        // MemberAccessException covers both an abstract class and an inaccessible member, and only
        // the message text tells them apart. A runtime with other message wording will report an
        // abstract class as SpcfIllegalAccessException.
        if (e.Message.Contains("because it is an abstract class")) {
          throw new SpcfInstantiationException(e);
        } else {
          throw new SpcfIllegalAccessException(e);
        }
      } catch (TargetInvocationException e) {
        throw new SpcfInvocationTargetException(e);
      } catch (TargetParameterCountException e) {
        throw new SpcfIllegalArgumentException(e);
      } catch (ArgumentException e) {
        throw new SpcfIllegalArgumentException(e);
      } catch (System.NotSupportedException e) {
        throw new SpcfIllegalAccessException(e);
      } catch (System.Security.SecurityException e) {
        throw new SpcfSecurityException(e);
      }
      return answer;
    }
    ///<summary>Returns a string representation of the constructor.</summary>
    public override string ToString() {
      if (mEncapsulatedConstructor == null) { return ""; }
      return mEncapsulatedConstructor.ToString();
    }
    ///<summary>Compares the constructors.</summary>
    public override bool Equals(object obj) {
      // Equality holds only between two SpcfConstructorImpl wrappers whose ConstructorInfo objects
      // are equal. Other SpcfConstructor implementations never compare equal.
      if (mEncapsulatedConstructor == null) { return false; }
      if (obj == null) { return false; }
      if (obj is SpcfConstructorImpl) {
        ConstructorInfo cInfo = ((SpcfConstructorImpl)obj).ToSpecific();
        if (cInfo == null) { return false; }
        return (this.mEncapsulatedConstructor.Equals(cInfo));
      }
      return false;
    }

    public ConstructorInfo ToSpecific() {
      return mEncapsulatedConstructor;
    }
    ///<summary>Returns an array of the constructor's parameter types' names.</summary>
    public override string[] GenericParameterTypes {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
        ParameterInfo[] paramTypesCLR = mEncapsulatedConstructor.GetParameters();
        string[] answer = new string[paramTypesCLR.Length];
        for (int i = 0; i < answer.Length; i++) {
          // The backtick marks a generic type in ToString output. The bracketed argument list is
          // rewritten in angle brackets, so "System.Collections.Generic.List`1[System.Int32]"
          // becomes "System.Collections.Generic.List<System.Int32>".
          answer[i] = SpcfPropertyImpl.ToGenericName(paramTypesCLR[i].ParameterType);
        }
        return answer;
      }
    }
    ///<summary>Returns true if and only if the constructor has type parameters.</summary>
    public override bool IsGenericMethod() {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
      return mEncapsulatedConstructor.IsGenericMethod;
    }
    ///<summary>
    ///Returns the names of the type parameters of the constructor; always an empty array.
    ///</summary>
    public override string[] TypeParameters {
      // Constructors cannot declare their own type parameters, so the array is always empty.
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated type");
        return new string[0];
      }
    }
    ///<summary>Returns the annotation of the constructor of the specified type.</summary>
    public override SpcfAnnotation GetAnnotation(Type type) {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
      SpcfParamValidator.CheckIsNotNull(type, "type");
      // Array of annotations
      SpcfAnnotation[] myAnnotations = this.Annotations;
      // The first attribute whose type is exactly the requested type is returned. A subclass of
      // the requested attribute type does not match, and later duplicates are ignored.
      foreach (SpcfAnnotation a in myAnnotations) {
        if (a.AnnotationType().Equals(type)) {
          return a;
        }
      }
      return null;
    }

    ///<summary>Checks if an annotation of specified type is present on the constructor</summary>
    public override bool IsAnnotationPresent(Type type) {
      SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
      SpcfParamValidator.CheckIsNotNull(type, "type");
      // This rebuilds the whole annotation array on every call.
      if (GetAnnotation(type) == null) {
        return false;
      } else {
        return true;
      }
    }

    ///<summary>Returns a set of annotations associated with the constructor</summary>
    public override SpcfAnnotation[] Annotations {
      get {
        SpcfParamValidator.CheckIsNotNull(mEncapsulatedConstructor, "encapsulated constructor");
        // Passing true includes inherited attributes. The cast assumes every returned object is an
        // Attribute.
        object[] annotations = mEncapsulatedConstructor.GetCustomAttributes(true);
        SpcfAnnotation[] myAnnotations = new SpcfAnnotation[annotations.Length];
        for (int i = 0; i < annotations.Length; i++) {
          myAnnotations[i] = new SpcfAnnotationImpl((Attribute)annotations[i]);
        }
        return myAnnotations;
      }
    }
  }
}
