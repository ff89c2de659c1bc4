// Stand-in for Android (Mono.Android), which these machines lack: Java.Lang, Java.IO, Java.Security and Android.Runtime, only as the Droid app and MvvmCross's Android platform use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Android.Runtime
{
    /// <summary>
    /// Maps Java objects, strings, exceptions, files and digests onto .NET types, giving each
    /// object a counter value as its Handle. UpdateIdValues, called from a class named Resource or
    /// any type nested in it, registers that outermost class with AndroidHost when none was set.
    /// </summary>
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    /// <summary>Every Java-bound object and interface; Handle is IntPtr.Zero once disposed.</summary>
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Called from the static constructors of the app's Resource class. When the host has not
        /// registered a Resource type, the calling one is taken.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateIdValues()
        {
            if (AndroidHost.ResourceType != null)
                return;
            var type = new System.Diagnostics.StackFrame(1).GetMethod()?.DeclaringType;
            while (type?.DeclaringType != null)
                type = type.DeclaringType;
            if (type != null && type.Name == "Resource")
                AndroidHost.ResourceType = type;
        }
    }
}

namespace Java.Lang
{
    using Android.Runtime;

    public class Object : IJavaObject
    {
        private static long _nextHandle;
        private IntPtr _handle;

        public Object()
        {
            _handle = new IntPtr(Interlocked.Increment(ref _nextHandle));
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            // The transfer argument is ignored, and a zero handle gets a fresh counter value
            // rather than a JNI reference.
            _handle = handle != IntPtr.Zero ? handle : new IntPtr(Interlocked.Increment(ref _nextHandle));
        }

        public IntPtr Handle => _handle;

        public void Dispose()
        {
            Dispose(true);
            _handle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }

    public static class ICharSequenceExtensions
    {
        public static string SubSequence(this ICharSequence self, int start, int end)
            => self?.SubSequenceFormatted(start, end)?.ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value) { _value = value ?? string.Empty; }

        public char CharAt(int index) => _value[index];
        public int Length() => _value.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(_value.Substring(start, end - start));
        public override string ToString() => _value;
        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A Java class object; here it names the .NET type it stands for.</summary>
    public sealed class Class : Object
    {
        private Class(Type type) { Type = type; }
        public Type Type { get; }
        /// <summary>
        /// Name is the .NET full type name here, not the dotted Java class name.
        /// </summary>
        public string Name => Type.FullName;
        public static Class FromType(Type type) => new Class(type);
    }

    public static class Character
    {
        public static string ToString(char c) => c.ToString();
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public abstract class InputStream : Java.Lang.Object
    {
    }

    public class File : Java.Lang.Object
    {
        public File(string pathname) { Path = pathname; }
        public string Path { get; }
        /// <summary>
        /// GetFullPath collapses "." and ".." segments, which Java's getAbsolutePath keeps.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
    }
}

namespace Java.Security
{
    public class MessageDigest : Java.Lang.Object
    {
        private readonly string _algorithm;
        private readonly System.IO.MemoryStream _input = new System.IO.MemoryStream();

        protected MessageDigest(string algorithm) { _algorithm = algorithm; }

        /// <summary>
        /// Java throws NoSuchAlgorithmException for an unknown name; here any name other than MD5,
        /// SHA-1 included, gets SHA-256.
        /// </summary>
        public static MessageDigest GetInstance(string algorithm) => new MessageDigest(algorithm);

        public void Update(byte[] input) => _input.Write(input, 0, input.Length);

        /// <summary>Returns the digest of what was fed and resets the input.</summary>
        public byte[] Digest()
        {
            byte[] result;
            using (var hash = _algorithm.Replace("-", "").ToUpperInvariant() == "MD5"
                ? (System.Security.Cryptography.HashAlgorithm)System.Security.Cryptography.MD5.Create()
                : System.Security.Cryptography.SHA256.Create())
            {
                result = hash.ComputeHash(_input.ToArray());
            }
            _input.SetLength(0);
            return result;
        }
    }
}
