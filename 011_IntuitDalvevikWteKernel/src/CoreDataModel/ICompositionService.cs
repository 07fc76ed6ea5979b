/*
 * Reads the model as two parallel trees. Templates are resolved against a RuntimeContext: groups
 * first, then containers and fields under a parent container template. Instances are resolved
 * against a ProjectContext as containers and fields under a parent container.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    using System.Collections.Generic;
    using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

    public interface ICompositionService
    {
        IList<GroupTemplateContext> GetGroupTemplates(RuntimeContext runtimeContext);
        IList<ContainerTemplateContext> GetContainerTemplates(RuntimeContext runtimeContext, ContainerTemplateContext parentContext);
        IList<FieldTemplateContext> GetFieldTemplates(RuntimeContext runtimeContext, ContainerTemplateContext parentContext);
        IList<ContainerContext> GetContainers(ProjectContext project, ContainerContext parentContext);
        IList<FieldContext> GetFields(ProjectContext project, ContainerContext parentContext);
        void SetFieldValue(ProjectContext project, FieldContext field);
        /// <summary>
        /// Links the two trees by building a container instance under parentContext from a
        /// container template.
        /// </summary>
        ContainerContext CreateContainer(ProjectContext projectContext, ContainerContext parentContext, ContainerTemplateContext containerTemplateContext);
    }
}
