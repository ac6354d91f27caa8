// Stand-in for the Java host's java.util.Collection as the Java bridge hands it to .NET: the host
// and its bridge can't be had here.
namespace java.util
{
  using System.Collections.Generic;
  using System.Linq;

  public class Collection
  {
    private readonly List<java.lang.Object> items;

    public Collection(IEnumerable<java.lang.Object> items)
    {
      this.items = items.ToList();
    }

    public java.lang.Object[] toArray()
    {
      return this.items.ToArray();
    }
  }
}
