namespace Rendazo.MeinGeld.Services.Base
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Holds one provider per type; the program registers its providers at start.
  /// </summary>
  public static class DataProviderContainer
  {
    private static readonly Dictionary<Type, object> Providers = new Dictionary<Type, object>();

    public static void Register<T>(T provider)
    {
      Providers[typeof(T)] = provider;
    }

    /// <summary>
    /// Returns default when nothing is registered for T.
    /// </summary>
    public static T Resolve<T>()
    {
      return Providers.TryGetValue(typeof(T), out var provider) ? (T)provider : default(T);
    }
  }
}
