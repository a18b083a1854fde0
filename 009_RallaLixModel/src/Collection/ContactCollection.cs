/*
 * Defines where an add places an element, and the callbacks a container gets, by property name, on
 * an add, insert, clear or removal.
 */
namespace RallaLix.Model.Collection {
	public enum AddDirection {
		ToEnd,
		ToBegin
	}
	
	public interface ICollectionContainer<T>{
		void Added(string propertyName, ElementAdded<T> args);
		void Inserted(string propertyName, ElementInserted<T> args);
		void Cleared(string propertyName, ElementRemoved<T> args);
		void Removed(string propertyName, ElementRemoved<T> args);
    }
}
