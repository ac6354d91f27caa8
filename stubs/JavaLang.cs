// Stand-in for the Java host's java.lang types as the Java bridge hands them to .NET: the host
// and its bridge can't be had here. It holds a .NET value and hands back what it was given.
namespace java.lang
{
  public class Object
  {
    public Object(object value)
    {
      this.Value = value;
    }

    /// <summary>
    /// The .NET value that this Java object carries.
    /// </summary>
    internal object Value { get; private set; }

    public Class getClass()
    {
      // Java names a byte array "[B"; a string is java.lang.String.
      return new Class(this.Value is byte[] ? "[B" : this.Value is string ? "java.lang.String" : this.Value.GetType().FullName);
    }

    public string toString()
    {
      return this.Value.ToString();
    }

    public override string ToString()
    {
      return this.toString();
    }
  }

  public class Class
  {
    public Class(string fullName)
    {
      this.FullName = fullName;
    }

    /// <summary>
    /// The Java class name.
    /// </summary>
    public string FullName { get; private set; }
  }
}
