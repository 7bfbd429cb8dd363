/*
 * Gives each registered object an Id numbered separately for each concrete runtime type, and keeps
 * every registered object in a static list shared by the whole process. Add starts a type's
 * counter at 1 and increments it for each later object of that type. Remove drops objects by Id.
 * FoundEmptySession checks that list for an unauthorized SessionData whose username is empty.
 */
namespace Welletec.GARVANEX.Console.Data.Services
{
    public class GARVANEXScoped
    {
        #region Fields
        
        /// <summary>
        /// Stays 0 until the object is passed to Add.
        /// </summary>
        public int Id { get { return id; } }

        #endregion

        #region Private fields
        private int id;

        private static List<ScopedCounter> counters = new List<ScopedCounter>();
        private static List<GARVANEXScoped> myObjects = new List<GARVANEXScoped>();

        #endregion

        public GARVANEXScoped()
        {
            
        }

        public static int Add(GARVANEXScoped scoped)
        {
            // Counters are matched on the exact runtime type, so Ids are unique only within one
            // type. Example: the first SessionData gets 1 and the second gets 2, while the first
            // object of another type also gets 1.
            var counter = counters.Find(scopedObj => scopedObj.ScopeType == scoped.GetType());
            if (counter != null)
            {
                counter.Counter++;
                scoped.id = counter.Counter;
            }
            else
            {
                counter = new ScopedCounter(scoped.GetType());
                counters.Add(counter);
                scoped.id = counter.Counter;
            }

            myObjects.Add(scoped);
            return scoped.Id;
        }

        /**
         * Grafana пересоздаёт сессию. Раньше создавался newSession для Grafana, а затем after onAfterRenderAsync 
         * создавалась вторая сессия. Этот код проверяет, есть ли подходящий пустой сеанс в переменной myObjects
         */
        public static bool FoundEmptySession()
        {
            if (myObjects.Any(scoped =>
                {
                    if (scoped is SessionData {Authorized:false} sessionData)
                        return sessionData.EmptyUsername();
                    return false;
                }))
                return true;

            return false;
        }

        public static void Remove(int scopedId)
        {
            // Matching is by Id alone, so objects of different types that share the Id are all
            // removed.
            myObjects.RemoveAll(scoped => scoped.Id == scopedId);
        }
    }

    public class ScopedCounter
    {
        public Type ScopeType;
        public int Counter { get; set; }

        public ScopedCounter(Type scopeType)
        {
            ScopeType = scopeType;
            Counter = 1;
        }
    }
}
