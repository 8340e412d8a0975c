namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media
{
    /// <summary>
    /// Base of the serializers that update entities already stored rather than create them.
    /// </summary>
    public interface IUpdateEntityXmlSerializer<TEntity> : IEntityXmlSerializer
    {
    }
}
