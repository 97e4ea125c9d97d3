/*
 * Implementers register their pages into the supplied PageMapping in one call.
 */
using System.Windows;

namespace LanroVik.Navigation
{
	public interface IPageLocator
    {
        void RegisterAll(PageMapping pageMapping);
    }
}
