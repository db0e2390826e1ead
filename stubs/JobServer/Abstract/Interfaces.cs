// Stand-in for the job server's SDK: what the job syntax check reads of modules, globals and connections.
using System;
using System.Collections.Generic;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Abstract
{
    public interface IModule
    {
        long Id { get; }
        Guid Guid { get; }
        string Name { get; }
        List<ParameterDef> ParameterDefs { get; }
    }

    public interface IGlobal
    {
        string Symbol { get; }
    }

    public interface IConnection
    {
        string Name { get; }
    }
}
