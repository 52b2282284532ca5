using System;
using System.Collections.Generic;

// Shared with 002 (linked without FIRMA defined).
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
    public class EnumFlags<T> : IEnumerable<T>
    {
        public T enumValue;

        public void add(T flag)
        {
            int I_enumValue = (int)(object)enumValue;
            int I_flag = (int)(object)flag;
            I_enumValue |= I_flag;
            enumValue = (T)(object)I_enumValue;
        }

        public void intersec(T flag)
        {
            int I_enumValue = (int)(object)enumValue;
            int I_flag = (int)(object)flag;
            I_enumValue &= I_flag;
            enumValue = (T)(object)I_enumValue;
        }

        public void delete(T flag)
        {
            int I_enumValue = (int)(object)enumValue;
            int I_flag = (int)(object)flag;
            I_enumValue ^= (I_enumValue & I_flag);
            enumValue = (T)(object)I_enumValue;
        }

        internal bool hasFlags()
        {
            int I_enumValue = (int)(object)enumValue;
            return I_enumValue == 0 ? false : true;
        }

        public void set(T flag)
        {
            this.enumValue = flag;
        }

        public EnumFlags(T flag)
        {
            this.enumValue = flag;
        }

        public EnumFlags()
        {
        }

        public Boolean checkFlag(T flag)
        {
            int I_enumValue = (int)(object)enumValue;
            int I_flag = (int)(object)flag;
            if ((I_enumValue & I_flag) == I_flag)
                return true;
            else
                return false;
        }

        public Boolean checkFlag(T flag, Boolean oneFlagEnough)
        {
            if (!oneFlagEnough) return checkFlag(flag);

            int I_enumValue = (int)(object)enumValue;
            int I_flag = (int)(object)flag;
            if ((I_enumValue & I_flag) != 0)
                return true;
            else
                return false;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int flags = (int)(object)enumValue, bitPosition = 0; flags > 0; ++bitPosition)
            {
                int flagOnly = flags & (1 << bitPosition);
                if (flagOnly == 0)
                    continue;

                yield return (T)(object)flagOnly;
                flags -= flagOnly;
            }
        }
    }
}
