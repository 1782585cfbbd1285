/*
 * Loads a table once at Init through TableParser, using the name the subclass returns from
 * TableName, and maps each row's Key() to its array index. Rows can then be fetched by key,
 * filtered with a predicate, or copied out by index range; all of these read the array Init fills,
 * so Init must run first.
 */
using System.Collections.Generic;
using System;

namespace ZeroFramework
{
    /// <summary>
    /// 配置管理
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="S"></typeparam>
    public abstract class TableManager<T, S> : Singleton<S>,TableManager where T : ITableModel
    {
        private T[] mModelArray;

        /// <summary>
        /// 表的名称
        /// </summary>
        /// <returns></returns>
        public abstract string TableName();

        public object TableData { get { return mModelArray; } }

        public override void Init()
        {
            base.Init();
            mModelArray = TableParser.Parse<T>(TableName());
            for (int i = 0; i < mModelArray.Length; i++)
            {
                // With duplicate keys the later row wins: if rows 0 and 3 both have key 5, the
                // entry ends as 5 → 3.
                mKeyModelDict[mModelArray[i].Key()] = i;
            }
        }
        private Dictionary<object, int> mKeyModelDict = new Dictionary<object, int>();

        public T GetModel(object key)
        {
            int index;
            if (mKeyModelDict.TryGetValue(key, out index))
            {
                return mModelArray[index];
            }
            else
            {
                // An unknown key gives default(T), which is null when T is a reference type.
                return default(T);
            }
        }

        public T[] GetAllModel()
        {
            return mModelArray;
        }

        /// <summary>
        /// 获取筛选后的表数据
        /// </summary>
        /// <param name="comp"></param>
        /// <returns></returns>
        public List<T> GetAllModel(Func<T,bool> comp)
        {
            List<T> _list = new List<T>();
            for (int i = 0; i < mModelArray.Length;i++){
                if(comp.Invoke(mModelArray[i])){
                    _list.Add(mModelArray[i]);
                }
            }

            return _list;
        }

        /// <summary>
        /// 获取部分表数据
        /// </summary>
        /// <param name="s_ind"></param>
        /// <param name="e_ind"></param>
        /// <returns></returns>
        public T[] GetSomeModel(int s_ind,int e_ind)
        {
            // A start past the end gives null; a start equal to Length gives an empty array.
            if (mModelArray.Length < s_ind)
                return null;

            // The end is clamped and exclusive: with 10 rows, s_ind 2 and e_ind 15, end is 10 and
            // rows 2 to 9 are copied.
            int end = mModelArray.Length > e_ind ? e_ind : mModelArray.Length;
            T[] models = new T[end - s_ind];
            for (int i = s_ind; i < end; i++){
                models[i - s_ind] = mModelArray[i];
            }
            return models;
        }
    }
}
