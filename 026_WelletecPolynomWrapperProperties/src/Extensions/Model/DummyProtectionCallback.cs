/*
 * CheckAccess grants access for every owner, null included, by always returning true.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model
{
    class DummyProtectionCallback : Common.Extensions.Model.ICheckProtectionCallback
    {
        public bool CheckAccess(Common.Extensions.Model.IModelObject owner)
        {
            return true;
        }
    }
}
