namespace VALLATIA.Portable.Model
{
  /// <summary>
  /// A named field of a TObj, read by its getter and changed by its setter, which hands back the
  /// changed TObj.
  /// </summary>
  public sealed class Property<TObj, T>
  {
    public Property(string name, Getter<TObj, T> getter, Setter<TObj, T> setter)
    {
      Name = name;
      Getter = getter;
      Setter = setter;
    }

    public Getter<TObj, T> Getter { get; }

    public string Name { get; }

    public Setter<TObj, T> Setter { get; }
  }
}
