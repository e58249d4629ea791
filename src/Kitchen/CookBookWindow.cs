/*
 * Model, presenter and window for the cookbook screen. On init the model refreshes the injected
 * CookBookDataModel from the navigator's max map, then forwards dish, task and reward queries to
 * it. The presenter forwards the same queries to the model and turns closePressed into a close
 * through the UI manager.
 */
using System;
using System.Collections.Generic;
using Engine;
using Models;
using utils;
using app;
using UnityEngine;
using Kitchen;
using mapLib;
using Zenject;

namespace Kitchen
{ 
    public class CookBookWindowModel: ICookBookWindowModel, IWindowModel
    {
        [Inject]
        private TMapNavigator _mapNavigator;

        [Inject]
        private IMUser _user;

        [Inject]
        private CookBookDataModel _bookData;

        [Inject]
        private ILog _log;

        private readonly IUIManager _uiManager;

        public CookBookWindowModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
            // Uses updateData rather than CookBookDataModel.init, so dishes and tasks are
            // recomputed each time the window opens.
            _bookData.updateData(_mapNavigator.maxMap);
        }

        public void destroy()
        {
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

       /// <summary>
       /// The data model's live lists are returned, and a later update clears and refills them.
       /// </summary>
       public List<int> getNewDishes() {
           return _bookData.getNewDishes();
       }

       public List<int> getCompletedDishes()
        {
            return _bookData.getCompletedDishes();
        }

        public CookBookTaskData[] getTasks() {
            return _bookData.getTasks();
        }

        /// <summary>
        /// Each call builds a new reward array.
        /// </summary>
        public CookBookRewardData[] getRewards() {
            return _bookData.getRewards();
        }
    }
}

namespace Kitchen
{
    public class CookBookWindowPresenter: ICookBookWindowPresenter
    {
        private ICookBookWindowModel _model;

        public ICookBookWindowModel model
        {
            get
            {
                return _model;
            }
        }

        /// <summary>
        /// The cast throws for a model of another type; the view is not used.
        /// </summary>
        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ICookBookWindowModel)model;
        }

        public void destroy()
        {
        }

        public void closePressed()
        {
            _model.close();
        }

        public List<int> getNewDishes() {
            return _model.getNewDishes();
        }

        public List<int> getCompletedDishes()
        {
            return _model.getCompletedDishes();
        }

        public CookBookTaskData[] getTasks()
        {
           return _model.getTasks();
        }

    public CookBookRewardData[] getRewards() {
            return _model.getRewards();

        }
}

    public class CookBookWindow: Window
    {
        public CookBookWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) { }
    }

}
