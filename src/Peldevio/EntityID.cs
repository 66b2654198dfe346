/*
 * Wraps an unsigned 64-bit value as an entity identifier in which zero marks the null state. The
 * default constructor and SetNull both store that zero, and IsNull compares against it.
 */
namespace Peldevio {
    //======================================================
    // 实体ID管理
    //======================================================
    public class EntityID {
        // ID种子
        private ulong m_ID = 0;

        // 无效ID
        private static ulong NULL_ID = 0;

        public EntityID() {
            m_ID = NULL_ID;
        }
        public EntityID(ulong ID) {
            m_ID = ID;
        }
        /// <summary>
        /// Copies the raw value, so a later SetID on either object leaves the other unchanged.
        /// </summary>
        public EntityID(EntityID ID) {
            m_ID = ID.m_ID;
        }

        // 是否是空ID
        public bool IsNull() {
            return m_ID == NULL_ID ? true : false;
        }
        // 把ID设置为空
        public void SetNull() {
            SetID(NULL_ID);
        }
        // 设置ID值
        public void SetID(ulong ID) {
            m_ID = ID;
        }
        // 获取ID值
        public ulong GetID() {
            return m_ID;
        }
    };
}
