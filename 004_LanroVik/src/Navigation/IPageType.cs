using System;

namespace LanroVik.Navigation
{
    /// <summary>
    /// Names a page for PageMapping. Implementations are compared with Equals(IPageType), so two
    /// instances naming the same page must be equal even when they are not the same object.
    /// </summary>
    public interface IPageType : IEquatable<IPageType>
    {
    }
}
