/*
 * A three-state flag with Undefined at -1, so default(Maybe) is No, which is 0.
 */
namespace zenvelin {
    public enum Maybe { Undefined=-1, No=0, Yes=1 }
}
