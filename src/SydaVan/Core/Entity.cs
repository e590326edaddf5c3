/*
 * Gives an owner a list of components kept in the order they were added and looked up again by
 * type. AddComponent sets the owner before Awake runs, so Awake can reach components added
 * earlier.
 */
using System.Collections.Generic;

namespace SydaVan.Core
{
    /// <summary>
    /// Something that holds components, found again by type.
    /// </summary>
    public class Entity
    {
        private List<EntityComponent> mComponents = new List<EntityComponent>();

        public T AddComponent<T>(object initData = null) where T : EntityComponent, new()
        {
            T component = new T();
            component.mEntity = this;
            mComponents.Add(component);
            component.Awake(initData);
            return component;
        }

        public T GetComponent<T>() where T : EntityComponent
        {
            // The first component in add order that is T or derives from it wins; null when none
            // matches.
            foreach (var component in mComponents)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class EntityComponent
    {
        public Entity mEntity;

        public virtual void Awake(object initData)
        {
        }
    }
}
