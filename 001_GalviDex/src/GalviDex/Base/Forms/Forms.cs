// The namespace of the framework's forms; WTRoleActionAccount imports it. No type of it is used yet.
namespace GalviDex.Base.Forms
{
}
