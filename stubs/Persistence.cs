// Stand-in for the maker's common library (Fenlalio.CommonLibrary.Persistence), which can't be had here:
// the entities of a type are kept as one XML file in the folder that the DataFolder setting names.
namespace Fenlalio.CommonLibrary.Persistence
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;
    using Fenlalio.CommonLibrary.Common;
    using Fenlalio.CommonLibrary.Serialization;

    public abstract class Entity : XmlSerializableEntity
    {
        public long Id { get; set; }
    }

    public class Repository<T> where T : Entity
    {
        private readonly XmlSerializer serializer = new XmlSerializer(typeof(List<T>));

        private static string FilePath
        {
            get { return Path.Combine(CommonSettings.GetFolder("DataFolder"), typeof(T).Name + ".xml"); }
        }

        public List<T> GetAll()
        {
            if (!File.Exists(FilePath))
            {
                return new List<T>();
            }

            using (var stream = File.OpenRead(FilePath))
            {
                return (List<T>)serializer.Deserialize(stream);
            }
        }

        public T GetById(long id)
        {
            return GetAll().FirstOrDefault(entity => entity.Id == id);
        }

        /// <summary>
        /// Adds the entity, or replaces the stored one with the same Id.
        /// </summary>
        public void Save(T entity)
        {
            List<T> entities = GetAll();
            entities.RemoveAll(stored => stored.Id == entity.Id);
            entities.Add(entity);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                serializer.Serialize(stream, entities.OrderBy(stored => stored.Id).ToList());
            }
        }
    }
}
