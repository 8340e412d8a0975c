/*
 * Base for keyed entities that adds an optional image reference and a shallow clone. SetImage
 * records the stored file's Id and MimeType with the source set to Database. DeleteImage only
 * clears the reference.
 */
using ObroRio.OssAccess.Domain.Core.Entities.FileStorage;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using System;

namespace ObroRio.OssAccess.Domain.Core
{
    public abstract class EntityBase<TKey> : IEntity<TKey>, ICloneable where TKey : IEquatable<TKey>
    {
        public abstract TKey Id { get; protected set; }
        public Image Image { get; protected set; }

        public void SetImage(FileStorageObject file)
        {
            Image = new Image(file.Id, file.MimeType, ImageSource.Database);
        }

        public void DeleteImage()
        {
            Image = null;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
