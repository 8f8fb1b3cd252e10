using System.Collections.Generic;
using DAL;

namespace Business.BusinessModel
{
    public abstract class BaseRepository<T> where T:class,new()
    {
        protected DatabaseType _databaseType;
        /// <summary>
        /// The local database is the default target.
        /// </summary>
        protected BaseRepository(DatabaseType database = DatabaseType.DataBaseLocal)
        {
            this._databaseType = database;
        }

        /// <summary>
        /// This finalizer is empty, but having one still makes each instance go through
        /// finalization.
        /// </summary>
        ~BaseRepository()
        {
        }

        #region "安全型事务方法 - 更新"
        /// <summary>
        /// 回滚
        /// </summary>
        public abstract void RollBack();
        /// <summary>
        /// 保存对应类单项易型数据到数据库
        /// 应由时序型事务保证安全性
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public abstract bool SaveToDatabase(T obj);
        /// <summary>
        /// 保存对应类列表型易型数据到数据库
        /// 应由时序型事务保证安全性
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public abstract bool SaveToDatabase(List<T> list);
        /// <summary>
        /// 保存对应类列表型易型数据到数据库，并将修改时间设置为指定时间
        /// 应由时序型事务保证安全性
        /// </summary>
        /// <param name="list"></param>
        /// <param name="uploadTime"></param>
        /// <returns></returns>
        public abstract bool SaveToDatabase(List<T> list, string uploadTime);
        #endregion
        /// <summary>
        /// 从数据库中读取对应易型数据
        /// </summary>
        /// <returns></returns>
        public abstract List<T> GetAll();
        /// <summary>
        /// 删除一个数据：并删除它的子节点
        /// </summary>
        /// <param name="obj"></param>
        public abstract void DeleteByRecursion(T obj);
        /// <summary>
        /// 获取Model
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public abstract T GetModel(string identifier);
        /// <summary>
        /// 获取List中的项
        /// <para>注：项名为id，属性必须为String</para>
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public abstract List<T> GetListByIdList(List<string> idlist);
    }
}
