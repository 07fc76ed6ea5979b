/*
 * Holds a list of locations that can be extended through AddLocation, and finds images by name.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Resource
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public interface IResourceFinder
    {
        IList<String> Locations { get; }

        void AddLocation(String location);

        Image FindImage(String name);
    }
}
